using System;
using System.Collections.Generic;
using System.Windows;

namespace Play
{
    public partial class LoginWindow : Window
    {
        public LoginWindow(bool hidden)
        {
            InitializeComponent();
            // Cleared so the next request creates a new window.
            Closed += (s, e) => quameLia.LoginW = null;

            // Hidden: started with a game to run and stored credentials.
            if (hidden)
                LogIn(Config.GetStoredUser(), Config.GetStoredPassword());
        }

        public void ToForeground()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Show();
            Activate();
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            LogIn(usernameTextBox.Text, passwordBox.Password);
        }

        private void LogIn(string user, string password)
        {
            // The button stays off until the response arrives, so only one request is pending at a
            // time.
            loginButton.IsEnabled = false;
            statusText.Text = string.Empty;
            LoginRequest.Send(user, password, () =>
            {
                // Success is judged by IsLogged after OnAuthResponse, not by the request's success
                // flag.
                if (quameLia.IsLogged())
                {
                    quameLia.State = quameLia.States.READY;
                    quameLia.ShowHub(quameLia.StartingGame);
                    Close();
                }
                else
                {
                    loginButton.IsEnabled = true;
                    statusText.Text = Localization.Translate("Login failed", null);
                    // A window that started hidden is brought forward so the user can type.
                    ToForeground();
                }
            });
        }
    }

    /// <summary>The login request, apart from the window so it runs without WPF.</summary>
    internal static class LoginRequest
    {
        public static void Send(string user, string password, Action done)
        {
            APIRequest Fetcher = new APIRequest("api/login");
            Fetcher.Fetch((bool success, Dictionary<string, object> Response) =>
            {
                // OnAuthResponse runs first, so IsLogged reflects this response by the time done
                // runs.
                quameLia.OnAuthResponse(success, Response);
                done();
            }, new Dictionary<string, string> {
                { "username", user },
                { "password", password },
                { "hwid", quameLia.GetHWID() }
            });
        }
    }
}
