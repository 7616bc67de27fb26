/// <summary>
/// Tag carrying a FieldItem, a name and an enabled flag through same-named getter and setter pairs;
/// GetTagType reports 2, where StringTokenSource reports 0.
/// </summary>
internal sealed class FieldTag : TagBase
{
    private FieldItem field;
    private string name;
    private bool enabled;
    public FieldTag()
    {
    }

    public FieldItem Field()
    {
        return this.field;
    }

    public void Field(FieldItem value)
    {
        this.field = value;
    }

    public string Name()
    {
        return this.name;
    }

    public void Name(string value)
    {
        this.name = value;
    }

    public bool Enabled()
    {
        return this.enabled;
    }

    public void Enabled(bool value)
    {
        this.enabled = value;
    }

    public override byte GetTagType()
    {
        return 2;
    }
}
