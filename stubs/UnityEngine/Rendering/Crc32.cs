// Stand-in for the Unity engine: the CRC-32 checksum used by the PNG chunks and the Animator's state hashes.
namespace UnityEngine
{
    /// <summary>
    /// CRC-32 with the reflected polynomial 0xEDB88320 (the one PNG and zlib use).
    /// </summary>
    internal static class Crc32
    {
        private static readonly uint[] s_Table = BuildTable();

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        /// <summary>
        /// Continues a running checksum (start with 0) over bytes[offset .. offset + count).
        /// </summary>
        public static uint Update(uint crc, byte[] bytes, int offset, int count)
        {
            uint c = crc ^ 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                c = s_Table[(c ^ bytes[i]) & 0xFF] ^ (c >> 8);
            }
            return c ^ 0xFFFFFFFFu;
        }

        public static uint Compute(byte[] bytes)
        {
            return Update(0, bytes, 0, bytes.Length);
        }
    }
}
