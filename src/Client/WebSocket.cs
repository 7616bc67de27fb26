namespace quameLiaClient.WebSocket
{
    public enum Method
    {
        Data
    }

    public static class Globals
    {
        public static void API(Method method)
        {
            throw new System.NotImplementedException();
        }
    }
}
