using System.Windows;

namespace Play
{
    public partial class FriendList : Window
    {
        public bool bDockWindows;
        public bool bHubDockLeft;
        public bool bHubDockRight;
        public FriendList() { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }
}
