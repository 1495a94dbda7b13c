namespace CryptoModule
{
    /// <summary>
    /// CRC-32 with the reflected polynomial 0xEDB88320 and a complemented result, as the
    /// bootloader checks it.
    /// </summary>
    internal class CRC32
    {
        private const uint Polynomial = 0xEDB88320;

        /// <summary>
        /// Returns the CRC of the first length bytes of data, starting from initialValue; from
        /// 0xFFFFFFFF the text "123456789" gives 0xCBF43926.
        /// </summary>
        internal static uint CalculateCRC32(byte[] data, int length, uint initialValue)
        {
            uint crc = initialValue;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ Polynomial : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
