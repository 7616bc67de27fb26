using System;
using System.Collections.Generic;
using WebSocketSharp;

namespace Play
{
    public static class Chat
    {
        private static Client Connection;

        // The friends the chat server announced, by UID. Lock it to read it: messages arrive on the
        // connection's thread.
        internal static Dictionary<int, UserInfo> Friends = new Dictionary<int, UserInfo>();

        // Raised on the connection's thread whenever Friends changed.
        internal static event Action FriendsChanged;

        /// <summary>
        /// Connects to the chat server once; the settings chat_host and chat_port can point it at
        /// another address. A connection that does not open within the client's timeout is dropped,
        /// so the next call tries again.
        /// </summary>
        public static void Initialize()
        {
            if (Connection != null)
                return;

            string host = Config.IsSet("chat_host") ? Config.Get("chat_host") : "chat.example";
            int port = Config.IsSet("chat_port") ? Utility.Intval(Config.Get("chat_port")) : 80;
            Connection = new Client(host, port, host, OnMessage, Destruct);
        }

        private static void OnMessage(object sender, MessageEventArgs e)
        {
            Receive(e.Data);
        }

        /// <summary>
        /// A server message that is a UserInfo (it names a UID) announces a friend, or the friend's
        /// new state. Other messages (chat messages carry no UID) leave the list as it is.
        /// </summary>
        internal static void Receive(string json)
        {
            UserInfo info = UserInfo.Parse(json);
            if (info == null || info.UID == 0)
                return;

            lock (Friends)
                Friends[info.UID] = info;

            if (FriendsChanged != null)
                FriendsChanged();
        }

        public static void Destruct()
        {
            if (Connection != null)
            {
                Connection.Close();
                Connection = null;
            }

            lock (Friends)
                Friends.Clear();

            if (FriendsChanged != null)
                FriendsChanged();
        }
    }
}
