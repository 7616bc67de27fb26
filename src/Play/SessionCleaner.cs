namespace Play
{
    public static class SessionCleaner
    {
        public static string GetExecutablePath(System.Diagnostics.Process process) { throw new System.NotImplementedException(); }
        public static void Clean() { throw new System.NotImplementedException(); }
    }
}
