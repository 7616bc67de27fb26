namespace Play
{
    using System.Windows.Forms;

    /// <summary>
    /// Shows an install's progress on the tray icon, which the hub creates when it opens; every
    /// member does nothing while there is none. Windows Forms is touched only in the small
    /// methods at the end, so the no-icon path loads no Windows Forms type.
    /// </summary>
    public static class Tray
    {
        private static object Icon;

        public static void RegisterTrayIcon()
        {
            if (Icon == null) Icon = NewIcon();
        }
        public static void OnInstall(int id) { OnDownloadProgress(id, 0); }
        public static void OnDownloadProgress(int id, float percent)
        {
            if (Icon != null) SetText(Games.GetGameNameByID(id) + " " + (int)percent + "%");
        }
        public static void OnExtractProgress(int id, float percent) { OnDownloadProgress(id, percent); }
        public static void OnComplete(int id)
        {
            if (Icon != null) SetText(Games.GetGameNameByID(id));
        }
        public static void OnAbortFinalized(int id) { OnComplete(id); }
        public static bool IsMenu(string name)
        {
            return Icon != null && HasItem(name);
        }
        public static void RemoveGameFromTrayMenu(int id)
        {
            if (Icon != null) RemoveItem("shortcut" + id);
        }
        public static void UnregisterTrayIcon()
        {
            if (Icon != null) DisposeIcon();
            Icon = null;
        }

        private static object NewIcon()
        {
            // The program's own icon, no text until an install reports, no menu.
            return new NotifyIcon { Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath), Visible = true };
        }
        private static void SetText(string text)
        {
            // The tray refuses a text longer than 63 characters.
            ((NotifyIcon)Icon).Text = text.Length > 63 ? text.Substring(0, 63) : text;
        }
        private static bool HasItem(string name)
        {
            ContextMenuStrip menu = ((NotifyIcon)Icon).ContextMenuStrip;
            return menu != null && menu.Items.ContainsKey(name);
        }
        private static void RemoveItem(string name)
        {
            ContextMenuStrip menu = ((NotifyIcon)Icon).ContextMenuStrip;
            if (menu != null) menu.Items.RemoveByKey(name);
        }
        private static void DisposeIcon()
        {
            ((NotifyIcon)Icon).Visible = false;
            ((NotifyIcon)Icon).Dispose();
        }
    }
}
