using System.Collections.Generic;
using System.Windows;

public static class WindowManager
{
    public static Dictionary<string, Window> Panels = new Dictionary<string, Window>();

    public static void ShowDialog(string title, string text, object a, int b, int c, bool d, object e)
    {
        throw new System.NotImplementedException();
    }
}
