/*
 * STAND-IN for append_crc32.exe of the post-build tools. "append_crc32 <file>" appends the CRC-32
 * of the file's content (reflected polynomial 0xEDB88320, complemented result) to the file as four
 * bytes, lowest byte first.
 */
using System;
using System.IO;

namespace BuildTools
{
    internal static class AppendCrc32
    {
        internal static int Run(string[] args)
        {
            if (args.Length != 1)
                throw new FormatException("usage: append_crc32 <file>");
            Program.RequireFile(args[0]);

            uint crc = 0xFFFFFFFF;
            foreach (byte value in File.ReadAllBytes(args[0]))
            {
                crc ^= value;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            using (FileStream file = new FileStream(args[0], FileMode.Append))
            {
                file.Write(BitConverter.GetBytes(~crc), 0, 4);
            }
            return 0;
        }
    }
}
