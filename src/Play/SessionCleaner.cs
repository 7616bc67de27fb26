namespace Play
{
    using System;
    using System.Diagnostics;
    using System.IO;

    public static class SessionCleaner
    {
        /// <summary>
        /// Throws for a process whose modules cannot be read (another user's or the system's).
        /// </summary>
        public static string GetExecutablePath(Process process)
        {
            return process.MainModule.FileName;
        }

        /// <summary>
        /// Removes what the logged-out session left: its cache file.
        /// </summary>
        public static void Clean()
        {
            try
            {
                if (File.Exists(quameLia.GetCacheFile()))
                    File.Delete(quameLia.GetCacheFile());
            }
            catch (Exception)
            {
            }
        }
    }
}
