namespace Play
{
    public static class ExtraDataReader
    {
        public static void GetExtraData(byte[] buffer, int length) { throw new System.NotImplementedException(); }
        public static bool TryParseHeader(byte[] buffer, out string hwid, out uint checksum) { throw new System.NotImplementedException(); }
        public static uint ComputeAdler32(byte[] buffer, int count) { throw new System.NotImplementedException(); }
    }
}
