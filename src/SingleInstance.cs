using System.Collections.Generic;

public interface ISingleInstanceApp
{
    bool HandleLaunchArguments(IList<string> args);
}

public static class SingleInstance<T> where T : System.Windows.Application, ISingleInstanceApp
{
    public static bool InitializeAsFirstInstance(string name)
    {
        throw new System.NotImplementedException();
    }
}
