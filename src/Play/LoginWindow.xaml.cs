using System.Windows;

namespace Play
{
    public partial class LoginWindow : Window
    {
        public LoginWindow(bool hidden) { throw new System.NotImplementedException(); }
        public void ToForeground() { throw new System.NotImplementedException(); }
    }
}
