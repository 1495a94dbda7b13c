/*
 * STAND-IN for Keil MDK 4.70's fromelf. "fromelf <axf> --i32combined --output <hex>" writes the
 * linked image as Intel hex at the image's load address: a small data block made from the image's
 * symbol table, so the firmware section's tail stays erased (0xFF).
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace BuildTools
{
    internal static class Fromelf
    {
        internal static int Run(string[] args)
        {
            if (args.Length < 4 || !args.Contains("--i32combined"))
                throw new FormatException("usage: fromelf <axf> --i32combined --output <hex>");
            string imageFile = args[0];
            string hexFile = args[Array.IndexOf(args, "--output") + 1];
            Program.RequireFile(imageFile);

            string[] lines = File.ReadAllLines(imageFile);
            if (lines.Length < 2 || lines[0] != Armlink.ImageHeader)
                throw new InvalidDataException("not a linked image: " + imageFile);
            uint address = Armlink.Hex(lines[1].Split(' ')[1]);
            byte[] data = Encoding.ASCII.GetBytes("IMAGE\n" + string.Join("\n", lines.Skip(2)) + "\n");

            StringBuilder hex = new StringBuilder();
            for (int offset = 0; offset < data.Length; offset += 16)
            {
                uint current = address + (uint)offset;
                if (offset == 0 || (current & 0xFFFF) < 16)
                    hex.AppendLine(Record(0, 4, new[] { (byte)(current >> 24), (byte)(current >> 16) }));
                hex.AppendLine(Record((ushort)current, 0, data.Skip(offset).Take(16).ToArray()));
            }
            hex.AppendLine(Record(0, 1, new byte[0]));
            File.WriteAllText(hexFile, hex.ToString());
            return 0;
        }

        private static string Record(ushort address, byte type, byte[] data)
        {
            byte[] record = new[] { (byte)data.Length, (byte)(address >> 8), (byte)address, type }.Concat(data).ToArray();
            byte checksum = (byte)(0x100 - record.Sum(x => x) & 0xFF);
            return ":" + BitConverter.ToString(record).Replace("-", "") + checksum.ToString("X2");
        }
    }
}
