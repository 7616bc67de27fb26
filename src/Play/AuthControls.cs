using System;
using System.ComponentModel;

namespace Play
{
    public partial class Auth
    {
        private void TransitionIn() { throw new NotImplementedException(); }
        private void LoginStatus(bool enabled) { throw new NotImplementedException(); }
        private void LoginBtnEnable(bool enabled) { throw new NotImplementedException(); }
        private void LoginLoadZone(bool visible) { throw new NotImplementedException(); }
        private void RegainWindow() { throw new NotImplementedException(); }
        private void CancelThread(object sender, DoWorkEventArgs e) { throw new NotImplementedException(); }
        private void ShutDownApp(object sender, ProgressChangedEventArgs e) { throw new NotImplementedException(); }
        private void MatchAccount() { throw new NotImplementedException(); }
        private void ResetAccRstr() { throw new NotImplementedException(); }
        private void LoginTextFocus() { throw new NotImplementedException(); }
        private void SpecialLoadZone(bool visible) { throw new NotImplementedException(); }
        private void LoginOverallEnable(bool enabled) { throw new NotImplementedException(); }
        private void RegisterBtnEnable(bool enabled) { throw new NotImplementedException(); }
        private void CheckInternetServer(Action<bool> callback, bool retry) { throw new NotImplementedException(); }
        private void FadePopUp(bool show, int step) { throw new NotImplementedException(); }
        public void CloseLogout() { throw new NotImplementedException(); }
    }
}
