// Stand-in for the virtualized method bodies that the stored user, password and auto-login
// calls in Config reach. Those bodies are not in the project: qs returns an empty string and
// cbm stores nothing. There is no decoder and no id table.
internal sealed class RemoteBridge
{
    private static readonly RemoteBridge Instance = new RemoteBridge();
    private static readonly object Context = new object();

    public static RemoteBridge asi()
    {
        return Instance;
    }

    public static object asj()
    {
        return Context;
    }

    public object qs(object context, string id, object[] args)
    {
        return string.Empty;
    }

    public void cbm(object context, string id, object[] args)
    {
    }
}
