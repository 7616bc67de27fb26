using System;
using System.Windows;

namespace Play
{
    /// <summary>Shows the update's text, downloads the update file and hands over to quameLia.Update.</summary>
    public partial class PopupWindow : Window
    {
        public PopupWindow(string url, string file, object text)
        {
            InitializeComponent();
            messageText.Text = Convert.ToString(text);
            Loaded += (s, e) => new Resource(url, file).Download(
                null,
                (float Progress) => progressBar.Value = Progress,
                () => quameLia.Update(),
                () =>
                {
                    // Resource has shown why; go on with the installed version.
                    quameLia.ShowLoginWindow();
                    Close();
                });
        }
    }
}
