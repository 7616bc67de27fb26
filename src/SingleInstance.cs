using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

public interface ISingleInstanceApp
{
    bool HandleLaunchArguments(IList<string> args);
}

public static class SingleInstance<T> where T : Application, ISingleInstanceApp
{
    /// <summary>
    /// True for the first process of this name; a later one hands its command line to the first
    /// one's HandleLaunchArguments and gets false.
    /// </summary>
    public static bool InitializeAsFirstInstance(string name)
    {
        return SingleInstance.Initialize(name, Environment.GetCommandLineArgs(), OnLaunchArguments);
    }

    private static void OnLaunchArguments(IList<string> args)
    {
        Play.quameLia.Invoke(() => ((T)Application.Current).HandleLaunchArguments(args));
    }
}

/// <summary>
/// The named mutex and pipe behind SingleInstance&lt;T&gt;, apart from WPF: the first process
/// holds the mutex and listens on the pipe; a later one writes its arguments to the pipe.
/// </summary>
public static class SingleInstance
{
    private static Mutex FirstInstance;

    public static bool Initialize(string name, string[] args, Action<IList<string>> handler)
    {
        bool first;
        Mutex mutex = new Mutex(true, name, out first);
        string pipe = name + "." + Environment.UserName;
        if (first)
        {
            FirstInstance = mutex;
            Thread listener = new Thread(() => Listen(pipe, handler));
            listener.IsBackground = true;
            listener.Start();
            return true;
        }
        mutex.Dispose();
        try
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipe, PipeDirection.Out))
            {
                client.Connect(5000);
                BinaryWriter writer = new BinaryWriter(client);
                writer.Write(args.Length);
                foreach (string arg in args)
                    writer.Write(arg);
                writer.Flush();
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>Lets a new process become the first instance (quameLia.Restart).</summary>
    public static void Release()
    {
        if (FirstInstance != null)
        {
            FirstInstance.Dispose();
            FirstInstance = null;
        }
    }

    private static void Listen(string pipe, Action<IList<string>> handler)
    {
        while (true)
        {
            try
            {
                using (NamedPipeServerStream server = new NamedPipeServerStream(pipe, PipeDirection.In))
                {
                    server.WaitForConnection();
                    BinaryReader reader = new BinaryReader(server);
                    List<string> args = new List<string>();
                    for (int count = reader.ReadInt32(); count > 0; count--)
                        args.Add(reader.ReadString());
                    handler(args);
                }
            }
            catch (Exception)
            {
                // The pipe is still held by a process that is restarting us, or a sender broke off.
                Thread.Sleep(1000);
            }
        }
    }
}
