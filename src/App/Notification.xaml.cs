/*
 * Shows a toast-style notification window whose content depends on which key is present in the
 * dictionary passed to the constructor. Window_Loaded checks four keys in a fixed order, and only
 * the first one found is used. That branch fills in the title, avatar, headline, detail text and
 * action area by calling members of Play.Chat or Play.Games through reflection. It then records
 * the branch in `type`, slides the window up from below the work area, and starts a timer that
 * closes it after `duration` milliseconds. The click handlers use `type` to decide what happens,
 * and Window_Closing stops the timer and removes the window's Name from WindowManager.Panels.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace App
{
    public sealed partial class NotificationWindow : System.Windows.Window
    {
        private Dictionary<string, object> data = new Dictionary<string, object>();

        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Time in milliseconds before the window closes itself. Only the second branch changes it,
        /// to 8000.
        /// </summary>
        private int duration = 7000;

        /// <summary>
        /// Records which branch of Window_Loaded ran, and the click handlers read it. It starts at
        /// 1, so it stays 1 if no branch assigns it.
        /// </summary>
        private int type = 1;

        public NotificationWindow(Dictionary<string, object> data)
        {
            // The dictionary is stored before InitializeComponent, and Window_Loaded reads it
            // later. Passing null makes Window_Loaded throw at its first ContainsKey call.
            this.data = data;
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The panel count is read before anything else and is used only for stacking. Each
            // step of count above 1 raises both the start and end position by 80 pixels.
            int count = WindowManager.Panels.Count;
            if (this.data.ContainsKey(StringTable.ok(1857399647)))
            {
                base.Title = StringTable.ok(1857332039) + CallStatic(typeof(Play.Chat), StringTable.ok(1857332083), this.data[StringTable.ok(1857402800)]);
                this.type = 1;
                this.RootGrid.Cursor = Cursors.Hand;
                new Play.Resource(CallStatic(typeof(Play.Chat), StringTable.ok(1857332068), this.data[StringTable.ok(1857402800)])).LoadImage(this.AvatarRectangle, true);
                this.HeadlineRun.Text = CallStatic(typeof(Play.Chat), StringTable.ok(1857332073), this.data[StringTable.ok(1857402800)]);
                // When the member read from the value is above 70, the member call with arguments
                // 0 and 67 supplies the detail text, placed between two table strings. Otherwise
                // the whole value follows the first table string.
                this.DetailRun.Text = (ReadMember(this.data[StringTable.ok(1857399647)], StringTable.ok(1857331858)) > 70) ? (StringTable.ok(1857401698) + CallMember(this.data[StringTable.ok(1857399647)], StringTable.ok(1857331841), 0, 67) + StringTable.ok(1857389365)) : (StringTable.ok(1857401698) + this.data[StringTable.ok(1857399647)]);
            }
            else if (this.data.ContainsKey(StringTable.ok(1857402655)))
            {
                base.Title = StringTable.ok(1857331889) + CallStatic(typeof(Play.Chat), StringTable.ok(1857331883), this.data[StringTable.ok(1857402800)]);
                this.type = 2;
                this.duration = 8000;
                this.ActionBorder.Visibility = Visibility.Visible;
                new Play.Resource(CallStatic(typeof(Play.Chat), StringTable.ok(1857331932), this.data[StringTable.ok(1857402800)])).LoadImage(this.AvatarRectangle, true);
                this.HeadlineRun.Text = CallStatic(typeof(Play.Chat), StringTable.ok(1857331905), this.data[StringTable.ok(1857402800)]);
                this.DetailRun.Text = StringTable.ok(1857331914);
                this.DetailRun.FontFamily = new FontFamily(new Uri(StringTable.ok(1857400839), UriKind.RelativeOrAbsolute), StringTable.ok(1857400901));
            }
            else if (this.data.ContainsKey(StringTable.ok(1857404619)))
            {
                base.Title = StringTable.ok(1857331730) + CallStatic(typeof(Play.Chat), StringTable.ok(1857331723), this.data[StringTable.ok(1857402800)]);
                this.type = 3;
                this.RootGrid.Cursor = Cursors.Hand;
                new Play.Resource(CallStatic(typeof(Play.Chat), StringTable.ok(1857331772), this.data[StringTable.ok(1857402800)])).LoadImage(this.AvatarRectangle, true);
                this.ActionBorder.Visibility = Visibility.Visible;
                this.HeadlineRun.Text = CallStatic(typeof(Play.Chat), StringTable.ok(1857331745), this.data[StringTable.ok(1857402800)]);
                this.DetailRun.Text = StringTable.ok(1857331754);
                this.DetailRun.FontFamily = new FontFamily(new Uri(StringTable.ok(1857400839), UriKind.RelativeOrAbsolute), StringTable.ok(1857400901));
                // Only the third and fourth branches recolour the detail text, using RGB 145, 225,
                // 79.
                this.DetailRun.Foreground = new SolidColorBrush(Color.FromRgb(145, 225, 79));
            }
            else  if (this.data.ContainsKey(StringTable.ok(1857331832)))
            {
                // The fourth branch applies only when this Games call returns a truthy result. If
                // it does not, nothing is set here and `type` keeps its default.
                if (CallStatic(typeof(Play.Games), StringTable.ok(1857331819), this.data[StringTable.ok(1857331832)]))
                {
                    base.Title = StringTable.ok(1857334684);
                    this.type = 4;
                    this.RootGrid.Cursor = Cursors.Hand;
                    Play.Resource resource = new Play.Resource(CallStatic(typeof(Play.Games), StringTable.ok(1857334704), this.data[StringTable.ok(1857331832)]));
                    resource.LoadImage(this.AvatarRectangle, true);
                    this.ActionBorder.Visibility = Visibility.Visible;
                    this.ActionLabel.Content = StringTable.ok(1857359345);
                    this.HeadlineRun.Text = CallStatic(typeof(Play.Games), StringTable.ok(1857334693), this.data[StringTable.ok(1857331832)]);
                    this.DetailRun.Text = StringTable.ok(1857334702);
                    this.DetailRun.FontFamily = new FontFamily(new Uri(StringTable.ok(1857400839), UriKind.RelativeOrAbsolute), StringTable.ok(1857400901));
                    this.DetailRun.Foreground = new SolidColorBrush(Color.FromRgb(145, 225, 79));
                }
            }
            // The window's right edge sits 7 pixels inside the work area.
            this.Left = SystemParameters.WorkArea.Width - ActualWidth - 7.0;
            // This starts the window 20 pixels below the work area's bottom edge. For example,
            // with a work-area height of 1040 and count 2, Top starts at 980 and the animation
            // below moves it to 880. With count 1 it goes from 1060 to 960.
            this.Top = SystemParameters.WorkArea.Height + 20.0 - (count - 1) * 80;
            IEasingFunction easingFunction = new QuinticEase
            {
                EasingMode = EasingMode.EaseOut
            };
            DoubleAnimation animation = new DoubleAnimation
            {
                From = Top,
                To = SystemParameters.WorkArea.Height - 80.0 - (count - 1) * 80,
                Duration = TimeSpan.FromMilliseconds(1500.0),
                EasingFunction = easingFunction
            };
            // The animation on TopProperty takes over Top for 1500 ms. QuinticEase in EaseOut mode
            // makes most of the movement happen early.
            this.BeginAnimation(TopProperty, animation);
            // The timer created by the field initializer is replaced here, so the interval uses
            // whatever `duration` the branch above left.
            this.timer = new DispatcherTimer();
            this.timer.Tick += new EventHandler(Timer_Tick);
            this.timer.Interval = TimeSpan.FromMilliseconds(this.duration);
            this.timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Closing raises Window_Closing, which stops this timer and removes the window from
            // the registry.
            base.Close();
        }

        /// <summary>
        /// Runs on every way of closing (timeout, right-click and clicks), so the timer is stopped
        /// and the panel registry is always cleared by window Name.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.timer.Stop();
            if (WindowManager.Panels.ContainsKey(base.Name))
            {
                WindowManager.Panels.Remove(base.Name);
            }
        }

        private void RootGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.type == 1)
            {
                // The auto-close timer is stopped before the check. If the Chat call returns
                // false, the window stays open until it is right-clicked.
                this.timer.Stop();
                if (CallStatic(typeof(Play.Chat), StringTable.ok(1857334732), this.data[StringTable.ok(1857402800)]))
                {
                    // This runs only after the check above succeeds. It is called with the same
                    // value plus true, and then the window closes.
                    CallStatic(typeof(Play.Chat), StringTable.ok(1857334769), this.data[StringTable.ok(1857402800)], true);
                    base.Close();
                    return;
                }
            }
            else if (this.type == 3)
            {
                // The third type reads the value under its own branch key, not the key the other
                // Chat calls use. The window stays open afterwards.
                CallStatic(typeof(Play.Games), StringTable.ok(1857334778), this.data[StringTable.ok(1857404619)]);
            }
        }

        private void RootGrid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.timer.Stop();
            base.Close();
        }

        private void ActionBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.type == 2)
            {
                base.Close();
            }
        }

        private void ActionLabel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.type == 2)
            {
                // The return is the last statement, so it has no effect on control flow. In the
                // second type, clicking the label shows the window but does not close the
                // notification.
                Play.quameLia.ShowFriendListWindow(false);
                return;
            }
        }

        /// <summary>
        /// Invokes a public or non-public static method by name with InvokeMember, which throws
        /// when no matching member exists. Returning dynamic lets callers treat the result as a
        /// bool, a string or a Resource argument without casts.
        /// </summary>
        private static dynamic CallStatic(Type owner, string name, params object[] args)
        {
            return owner.InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, null, args);
        }

        /// <summary>
        /// Gets a public instance property or field of the object's runtime type.
        /// </summary>
        private static dynamic ReadMember(object target, string name)
        {
            return target.GetType().InvokeMember(name, BindingFlags.GetProperty | BindingFlags.GetField | BindingFlags.Public | BindingFlags.Instance, null, target, null);
        }

        /// <summary>
        /// Calls a public instance method on the object's runtime type. Non-public members are not
        /// searched, unlike CallStatic.
        /// </summary>
        private static dynamic CallMember(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance, null, target, args);
        }
    }
}
