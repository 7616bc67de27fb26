namespace Play
{
    public static class Chat
    {
        public static void Initialize() { throw new System.NotImplementedException(); }
        public static void Destruct() { throw new System.NotImplementedException(); }
    }
}
