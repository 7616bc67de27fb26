using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Xunit;

// Tests that change the program's static state (Config.Data, quameLia.Data, Games) run one at a time.
[CollectionDefinition("state", DisableParallelization = true)]
public class StateCollection { }

internal static class TestSupport
{
    /// <summary>
    /// The process id keeps concurrent test runs from sharing one folder.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "play-tests-" + Environment.ProcessId);

    // The program's application data and temp folders go under a folder of this run.
    [ModuleInitializer]
    internal static void Isolate()
    {
        // Root reads the temp path before TMPDIR changes below, so it stays outside the redirected
        // temp folder.
        Directory.CreateDirectory(Path.Combine(Root, "config"));
        Directory.CreateDirectory(Path.Combine(Root, "tmp"));
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        Environment.SetEnvironmentVariable("TMPDIR", Path.Combine(Root, "tmp") + "/");
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        // The port is released before returning, so the caller binds it again itself.
        listener.Stop();
        return port;
    }
}

/// <summary>A loopback HTTP server whose answers the test computes from its own data.</summary>
internal sealed class LoopbackHttp : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly Func<HttpListenerRequest, string, (int status, byte[] body)> answer;
    public readonly string Url;
    public readonly List<string> Requests = new List<string>();

    public LoopbackHttp(Func<HttpListenerRequest, string, (int status, byte[] body)> answer)
    {
        this.answer = answer;
        Url = "http://127.0.0.1:" + TestSupport.FreePort() + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            // Stop in Dispose makes this throw, which ends the loop.
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // Serve runs on a pool thread, so readers of Requests should take the same lock.
            lock (Requests) Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            var (status, bytes) = answer(context.Request, body);
            context.Response.StatusCode = status;
            // The length must be set before the body is written.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Stop();
        listener.Close();
    }
}
