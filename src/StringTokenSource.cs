/// <summary>
/// Tag holding a single string; its GetTagType code is 0.
/// </summary>
internal sealed class StringTokenSource : TagBase
{
    private string text;
    public StringTokenSource()
    {
    }

    public string Text()
    {
        return this.text;
    }

    public void Text(string value)
    {
        this.text = value;
    }

    public override byte GetTagType()
    {
        return 0;
    }
}
