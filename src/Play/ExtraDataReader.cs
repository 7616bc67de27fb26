using System.IO;
using System.Reflection;
using System.Text;

namespace Play
{
    /// <summary>
    /// Reads the data stamped at the end of the executable: 32 bytes of HWID, then the Adler-32
    /// of those bytes as a little-endian uint.
    /// </summary>
    public static class ExtraDataReader
    {
        /// <summary>Fills buffer with the last length bytes of the running executable.</summary>
        public static void GetExtraData(byte[] buffer, int length)
        {
            using (FileStream file = new FileStream(Assembly.GetExecutingAssembly().Location, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                file.Seek(-length, SeekOrigin.End);
                int read = 0;
                while (read < length)
                {
                    int n = file.Read(buffer, read, length - read);
                    if (n <= 0)
                        throw new EndOfStreamException();
                    read += n;
                }
            }
        }

        public static bool TryParseHeader(byte[] buffer, out string hwid, out uint checksum)
        {
            hwid = string.Empty;
            checksum = 0;
            if (buffer == null || buffer.Length < 36)
                return false;
            hwid = Encoding.ASCII.GetString(buffer, 0, 32);
            checksum = (uint)(buffer[32] | buffer[33] << 8 | buffer[34] << 16 | buffer[35] << 24);
            return true;
        }

        public static uint ComputeAdler32(byte[] buffer, int count)
        {
            uint a = 1, b = 0;
            for (int i = 0; i < count; i++)
            {
                a = (a + buffer[i]) % 65521;
                b = (b + a) % 65521;
            }
            return (b << 16) | a;
        }
    }
}
