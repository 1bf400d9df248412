using System.IO;

namespace LanvaNo
{
    /// <summary>
    /// Standard CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as used by zip and PNG.
    /// </summary>
    public class CRC32
    {
        private static readonly uint[] table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] t = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                t[i] = c;
            }
            return t;
        }

        /// <summary>
        /// Reads the stream from its current position to the end.
        /// </summary>
        public uint CalculateCRC(Stream stream)
        {
            uint crc = 0xFFFFFFFF;
            byte[] buffer = new byte[8192];
            int count;
            while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    crc = table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
                }
            }
            return crc ^ 0xFFFFFFFF;
        }
    }
}
