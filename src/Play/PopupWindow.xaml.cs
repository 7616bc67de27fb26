using System.Windows;

namespace Play
{
    public partial class PopupWindow : Window
    {
        public PopupWindow(string url, string file, object text) { throw new System.NotImplementedException(); }
    }
}
