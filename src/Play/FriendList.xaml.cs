using System;
using System.Windows;

namespace Play
{
    public partial class FriendList : Window
    {
        public bool bDockWindows;
        public bool bHubDockLeft;
        public bool bHubDockRight;

        public FriendList()
        {
            InitializeComponent();
            // Subscribed before the first fill, so a change arriving meanwhile triggers another
            // redraw.
            Chat.FriendsChanged += OnFriendsChanged;
            ShowFriends();
        }

        public void ToForeground()
        {
            if (this.WindowState == WindowState.Minimized)
                this.WindowState = WindowState.Normal;

            this.Show();
            this.Activate();
        }

        // Chat raises this on its connection's thread.
        private void OnFriendsChanged()
        {
            // Queued onto the UI thread without blocking the connection's thread.
            this.Dispatcher.BeginInvoke((Action)ShowFriends);
        }

        private void ShowFriends()
        {
            // The whole list is rebuilt on every change.
            FriendsListBox.Items.Clear();
            lock (Chat.Friends)
            {
                foreach (UserInfo friend in Chat.Friends.Values)
                    FriendsListBox.Items.Add(friend.Username);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Chat's event is static; without this it would keep the closed window alive.
            Chat.FriendsChanged -= OnFriendsChanged;
            quameLia.FriendList = null;
        }
    }
}
