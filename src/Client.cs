using System;
using System.Threading;
using WebSocketSharp;

internal sealed class Client
{
    private WebSocket socket;
    private bool opened;
    private Action connectFailed;

    private System.Timers.Timer connectTimer = new System.Timers.Timer();

    /// <summary>
    /// Connecting starts immediately and does not block. Callbacks are attached before ConnectAsync
    /// so that early events are not missed.
    /// </summary>
    public Client(string ip, int port, string origin, EventHandler<MessageEventArgs> onMessage = null, Action onConnectFailed = null, EventHandler<ErrorEventArgs> onError = null)
    {
        var url = String.Concat(StringTable.Get(1857337054), ip, StringTable.Get(1857400112), port.ToString());

        socket = new WebSocket(url, new string[0]) { Origin = StringTable.Get(1857399926) + origin };

        if (onError != null)
            socket.OnError += onError;

        if (onMessage != null)
            socket.OnMessage += onMessage;


        if (onConnectFailed != null)
        {
            // The open handler is attached only when onConnectFailed is given. Without it, opened
            // stays false, but the timeout then has nothing to call.
            socket.OnOpen += WebSocketOpened;
            connectFailed = onConnectFailed;
        }

        socket.ConnectAsync();

        connectTimer.Elapsed += ConnectTimeoutElapsed;
        // After 2.5 seconds the timer fires once. If no open has been seen by then, onConnectFailed
        // is invoked. It runs on a timer thread, not the UI thread.
        connectTimer.Interval = 2500;
        connectTimer.Start();
    }

    public void WebSocketOpened(object sender, EventArgs e)
    {
            opened = true;
    }

    /// <summary>
    /// Stops the connect timer and closes the connection without waiting for the server.
    /// </summary>
    public void Close()
    {
        connectTimer.Stop();
        socket.CloseAsync();
    }

    private void ConnectTimeoutElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Stopping first makes the timer fire only once.
        connectTimer.Stop();
        if (!opened && connectFailed != null) connectFailed();
    }
}
