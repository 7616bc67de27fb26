using System;
using System.ComponentModel;
using System.Net;
using System.Windows;
using System.Windows.Media.Animation;

namespace Play
{
    public partial class Auth
    {
        // Fades the window in as it opens.
        private void TransitionIn()
        {
            this.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(400)));
        }

        // The status line shows only when something went wrong.
        private void LoginStatus(bool ok)
        {
            errorLabel.Visibility = ok ? Visibility.Hidden : Visibility.Visible;
        }

        private void LoginBtnEnable(bool enabled)
        {
            loginButtonLabel.IsEnabled = enabled;
            loginBorder.IsEnabled = enabled;
        }

        // The spinner turns while it is shown.
        private void LoginLoadZone(bool visible)
        {
            loadingCanvas.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
            spinnerRotate.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty, visible
                ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                : null);
        }

        private void RegainWindow()
        {
            if (this.WindowState == WindowState.Minimized)
                this.WindowState = WindowState.Normal;

            this.Activate();
        }

        // Work of Thread: stops the internet check.
        private void CancelThread(object sender, DoWorkEventArgs e)
        {
            if (CheckInternetThread != null && CheckInternetThread.IsBusy)
                CheckInternetThread.CancelAsync();
        }

        // Thread reports progress only to end the program.
        private void ShutDownApp(object sender, ProgressChangedEventArgs e)
        {
            quameLia.Close();
        }

        // Puts the stored account's user name in the login box.
        private void MatchAccount()
        {
            string user = Config.GetStoredUser();
            if (user.Length > 0)
                usernameTextBox.Text = user;
        }

        // Forgets the account-restore input.
        private void ResetAccRstr()
        {
            _Retrieve = false;
            emailTextBox.Clear();
            newPasswordBox.Clear();
            confirmPasswordBox.Clear();
        }

        private void LoginTextFocus()
        {
            usernameTextBox.Focus();
        }

        // The intro video behind the form.
        private void SpecialLoadZone(bool visible)
        {
            introVideo.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
        }

        private void LoginOverallEnable(bool enabled)
        {
            usernameTextBox.IsEnabled = enabled;
            passwordBox.IsEnabled = enabled;
        }

        // The window has no register button of its own: these are the registration fields.
        private void RegisterBtnEnable(bool enabled)
        {
            emailTextBox.IsEnabled = enabled;
            confirmPasswordBox.IsEnabled = enabled;
        }

        // Tells whether the auth server answers; with retry, a failed check is tried once more
        // with a longer timeout.
        private void CheckInternetServer(Action<bool> callback, bool retry)
        {
            bool reached = ServerAnswers(Config.ConnTimeoutMs(retry ? 1 : 2));
            if (!reached && retry)
            {
                CheckInternetServer(callback, false);
                return;
            }
            callback(reached);
        }

        private bool ServerAnswers(int timeout)
        {
            try
            {
                WebRequest request = WebRequest.Create(URL);
                request.Method = "HEAD";
                request.Timeout = timeout;
                request.GetResponse().Close();
                return true;
            }
            catch (WebException e)
            {
                return e.Response != null;
            }
        }

        // The info pop-up fades over step quarter seconds.
        private void FadePopUp(bool show, int step)
        {
            infoLabel.BeginAnimation(OpacityProperty, new DoubleAnimation(show ? 1 : 0, TimeSpan.FromMilliseconds(250 * step)));
        }

        public void CloseLogout()
        {
            mplayer.Stop();
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            quameLia.AuthW = null;
        }
    }
}
