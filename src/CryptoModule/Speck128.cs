using System;

namespace CryptoModule
{
    /// <summary>
    /// Speck block cipher with 128-bit blocks and 64-bit words, as the bootloader decrypts it. A
    /// 16, 24 or 32 byte key selects Speck128/128, 128/192 or 128/256. Words are read in
    /// machine byte order (little-endian here); each block holds y in bytes 0 to 7 and x in bytes 8 to 15.
    /// </summary>
    internal class Speck128
    {
        /// <summary>
        /// Encrypts input 16 bytes at a time, each block on its own, into output of the same
        /// length.
        /// </summary>
        internal static void EncryptData(byte[] input, byte[] output, byte[] key)
        {
            if (input.Length % 16 != 0 || output.Length < input.Length)
                throw new ArgumentException("Data length must be a multiple of 16 bytes");

            ulong[] roundKeys = ExpandKey(key);

            for (int offset = 0; offset < input.Length; offset += 16)
            {
                ulong y = BitConverter.ToUInt64(input, offset);
                ulong x = BitConverter.ToUInt64(input, offset + 8);

                foreach (ulong roundKey in roundKeys)
                {
                    x = (RotateRight(x, 8) + y) ^ roundKey;
                    y = RotateLeft(y, 3) ^ x;
                }

                Array.Copy(BitConverter.GetBytes(y), 0, output, offset, 8);
                Array.Copy(BitConverter.GetBytes(x), 0, output, offset + 8, 8);
            }
        }

        private static ulong[] ExpandKey(byte[] key)
        {
            int words = key.Length / 8;
            if (key.Length % 8 != 0 || words < 2 || words > 4)
                throw new ArgumentException("Key must be 16, 24 or 32 bytes");

            int rounds = 30 + words;
            ulong[] roundKeys = new ulong[rounds];
            ulong[] l = new ulong[rounds + words];

            roundKeys[0] = BitConverter.ToUInt64(key, 0);
            for (int i = 1; i < words; i++)
            {
                l[i - 1] = BitConverter.ToUInt64(key, i * 8);
            }

            for (int i = 0; i < rounds - 1; i++)
            {
                l[i + words - 1] = (roundKeys[i] + RotateRight(l[i], 8)) ^ (ulong)i;
                roundKeys[i + 1] = RotateLeft(roundKeys[i], 3) ^ l[i + words - 1];
            }
            return roundKeys;
        }

        private static ulong RotateRight(ulong value, int count)
        {
            return (value >> count) | (value << (64 - count));
        }

        private static ulong RotateLeft(ulong value, int count)
        {
            return (value << count) | (value >> (64 - count));
        }
    }
}
