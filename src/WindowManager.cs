using System.Collections.Generic;
using System.Windows;

public static class WindowManager
{
    public static Dictionary<string, Window> Panels = new Dictionary<string, Window>();

    // A message dialog with the given title and text; the other arguments of the callers are not used.
    public static void ShowDialog(string title, string text, object a, int b, int c, bool d, object e)
    {
        MessageBox.Show(text, title);
    }
}
