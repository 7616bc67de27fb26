/*
 * Holds two WPF styles, and CurrentStyle returns one of them according to the static useAlternate
 * flag that every instance shares.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xaml;

public sealed class StyleSwitch
{
    internal static readonly bool useAlternate;
    private System.Windows.Style defaultStyle;
    private System.Windows.Style alternateStyle;
    public StyleSwitch()
    {
    }
    static StyleSwitch()
    {
    }

    public System.Windows.Style DefaultStyle()
    {
        return this.defaultStyle;
    }

    public void DefaultStyle(System.Windows.Style value)
    {
        this.defaultStyle = value;
    }

    public System.Windows.Style AlternateStyle()
    {
        return this.alternateStyle;
    }

    public void AlternateStyle(System.Windows.Style value)
    {
        this.alternateStyle = value;
    }

    /// <summary>
    /// Returns AlternateStyle when useAlternate is true, otherwise DefaultStyle; the chosen style
    /// is null if it was never set.
    /// </summary>
    public System.Windows.Style CurrentStyle()
    {
        if (!StyleSwitch.useAlternate)
        {
            return this.DefaultStyle();
        }
        return this.AlternateStyle();
    }
}
