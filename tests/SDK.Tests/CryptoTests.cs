/*
 * Checks the checksum, block cipher, firmware sealing and file encryption helpers against fixed
 * inputs. Hex turns the hex strings used as keys, vectors and file keys into bytes, two characters
 * per byte.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CryptoModule;
using SDK.BuildUtilities;
using Xunit;

namespace SDK.Tests
{
    public class CryptoTests
    {
        [Fact]
        public void Crc32GivesTheCheckValue()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789XYZ");
            // Only the first 9 bytes, "123456789", are hashed, starting from 0xFFFFFFFF; the
            // trailing XYZ must not change the result.
            Assert.Equal(0xCBF43926u, CRC32.CalculateCRC32(data, 9, 0xFFFFFFFF));
        }

        [Theory]
        // Speck128/128 and Speck128/256 vectors of the cipher's designers, words as bytes
        // little-endian (y first, then x).
        [InlineData("000102030405060708090a0b0c0d0e0f", "206d616465206974206571756976616c", "180d575cdffe60786532787951985da6")]
        [InlineData("000102030405060708090a0b0c0d0e0f101112131415161718191a1b1c1d1e1f", "706f6f6e65722e20496e2074686f7365", "438f189c8db4ee4e3ef5c00504010941")]
        public void Speck128MatchesPublishedVectors(string key, string plain, string cipher)
        {
            byte[] input = Hex(plain);
            byte[] output = new byte[input.Length];
            Speck128.EncryptData(input, output, Hex(key));
            Assert.Equal(Hex(cipher), output);
        }

        [Fact]
        public void GenerateEefxFileSealsTheImage()
        {
            string folder = TestPaths.NewTempFolder();
            string bin = Path.Combine(folder, "SDK.bin");
            byte[] image = Enumerable.Range(0, 64).Select(i => (byte)i).ToArray();
            for (int i = 60; i < 64; i++) image[i] = 0xFF;
            File.WriteAllBytes(bin, image);
            // 64 hex characters, which Hex turns into a 32-byte file key.
            string fileKey = new string('1', 64);

            // The last four bytes of the 64-byte image are 0xFF, and sealing succeeds.
            Assert.True(BootloaderFileClass.GenerateEefxFile(folder, bin, "000102030405060708090a0b0c0d0e0f", fileKey, "100001001", SdkHardware.HARDWARE_TYPE_MC, "3", "Emerge_MC_V"));

            // Loading the eefx file with the same key gives back the release version, the hardware
            // type and the 64-byte length.
            UpdateFile loaded = UpdateFile.LoadFromFile(Path.Combine(folder, "Emerge_MC_V100001001.eefx"), Hex(fileKey));
            Assert.Equal(100001001u, loaded.PROD_M_BSW_Ver_Release);
            Assert.Equal(SdkHardware.HARDWARE_TYPE_MC, loaded.HW_TYPE);
            Assert.Equal(64, loaded.Length);

            image[63] = 0x00;
            File.WriteAllBytes(bin, image);
            // With byte 63 changed to 0x00 the same call returns false.
            Assert.False(BootloaderFileClass.GenerateEefxFile(folder, bin, "000102030405060708090a0b0c0d0e0f", fileKey, "100001002", SdkHardware.HARDWARE_TYPE_MC, "3", "Emerge_MC_V"));
        }

        [Fact]
        public void EncryptedFolderCopiesBackWholeAndWriteErrorsReachTheCaller()
        {
            string folder = TestPaths.NewTempFolder();
            Directory.CreateDirectory(Path.Combine(folder, "plain"));
            File.WriteAllText(Path.Combine(folder, "plain", "Makefile"), "all: firmware");
            CryptFunctions.DirectoryCopyEncrypt(Path.Combine(folder, "plain"), Path.Combine(folder, "crypt"), true);
            CryptFunctions.DirectoryCopyDecrypt(Path.Combine(folder, "crypt"), Path.Combine(folder, "copy"), true);
            // Encrypting a folder and decrypting it into another one restores the file content
            // exactly.
            Assert.Equal("all: firmware", File.ReadAllText(Path.Combine(folder, "copy", "Makefile")));

            string output = Path.Combine(folder, "out.eef");
            Assert.ThrowsAny<IOException>(() => CryptFunctions.EncryptXmlFile(Path.Combine(folder, "missing.dfu"), output));
            // A failed encryption must not leave a partial output file.
            Assert.False(File.Exists(output));
            // Writing into a folder that does not exist must raise an IOException to the caller,
            // not be swallowed.
            Assert.ThrowsAny<IOException>(() => CryptFunctions.EncryptPFileFromString("<a/>", Path.Combine(folder, "no-folder", "out.xml")));
        }

        internal static byte[] Hex(string hex)
        {
            // Reads two characters at a time as one base-16 byte, so "0a0b" gives 10 and 11; a
            // trailing odd character is ignored.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }
    }
}
