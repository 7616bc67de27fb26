using System;
using System.Threading;
using WebSocketSharp;

internal sealed class Client
{
    private WebSocket wsc;
    private bool wsco;
    private Action wscoc;

    private System.Timers.Timer wsct = new System.Timers.Timer();

    /// <summary>
    /// Connecting starts immediately and does not block. Callbacks are attached before ConnectAsync
    /// so that early events are not missed.
    /// </summary>
    public Client(string ip, int port, string origin, EventHandler<MessageEventArgs> oncoc = null, Action onco = null, EventHandler<ErrorEventArgs> onerr = null)
    {
        var wsurl = String.Concat(StringTable.Get(1857337054), ip, StringTable.Get(1857400112), port.ToString());

        var ws = new WebSocket(wsurl, new string[0]) { Origin = StringTable.Get(1857399926) + origin };
        wsc = ws;

        if (onerr != null)
            ws.OnError += onerr;

        if (oncoc != null)
            ws.OnMessage += oncoc;


        if (onco != null)
        {
            // The open handler is attached only when onco is given. Without it, wsco stays false,
            // but the timeout then has nothing to call.
            ws.OnOpen += WebSocketOpened;
            wscoc = onco;
        }

        ws.ConnectAsync();

        var timer = wsct;
        timer.Elapsed += ConnectTimeoutElapsed;
        // After 2.5 seconds the timer fires once. If no open has been seen by then, onco is
        // invoked. It runs on a timer thread, not the UI thread.
        timer.Interval = 2500;
        timer.Start();
    }

    public void WebSocketOpened(object sender, EventArgs e)
    {
            wsco = true;
    }

    /// <summary>
    /// Stops the connect timer and closes the connection without waiting for the server.
    /// </summary>
    public void Close()
    {
        wsct.Stop();
        wsc.CloseAsync();
    }

    private void ConnectTimeoutElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        // Stopping first makes the timer fire only once.
        wsct.Stop();
        if (!wsco && wscoc != null) wscoc();
    }
}
