/*
 * Encrypts and decrypts files, folder trees, XML documents and Base64 text with Rijndael, using
 * two separate key schemes. The file and stream methods each take a fresh RijndaelManaged from
 * GetCryptoImplementation, which derives the same key and IV on every call, so a file encrypted by
 * one of them decrypts with the others. The text methods derive their own key from a different
 * fixed passphrase and use the static IV. Folder copies route each file by whether its extension
 * starts with ".crypt" and rename it so that encryption and decryption undo each other. Most read
 * methods catch errors and return null or an empty result, while the copy and encrypt methods
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace CryptoModule
{
    class CryptFunctions
    {
        /// <summary>
        /// IV for the text methods; its 16 ASCII bytes match the 128-bit default block size those
        /// methods keep.
        /// </summary>
        private static readonly byte[] initVectorBytes = Encoding.ASCII.GetBytes("pknhtfvgyhkokl34");
        /// <summary>
        /// Sets the block size in GetCryptoImplementation but the key length in the text methods;
        /// both are 256 bits.
        /// </summary>
        private const int keysize = 256;

        /// <summary>
        /// Derives the key and IV with Rfc2898DeriveBytes over the passphrase at 10000 iterations,
        /// so every call yields the same pair and callers can build encryptors and decryptors
        /// independently. Mode and padding stay at their defaults, CBC and PKCS7.
        /// </summary>
        internal static RijndaelManaged GetCryptoImplementation()
        {
            StringBuilder strStore = new StringBuilder();
            strStore.Append("PASSPHRASE_PLACEHOLDER");


            // The salt is the passphrase length written eight times after commas; for example, a
            // 10-character passphrase gives ",10,10,10,10,10,10,10,10".
            StringBuilder saltSB = new StringBuilder();
            for (int i = 0; i < 8; i++)
            {
                saltSB.Append("," + strStore.Length.ToString());
            }
            byte[] saltBytes = Encoding.ASCII.GetBytes(saltSB.ToString());

            Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(strStore.ToString(), saltBytes, 10000);
            RijndaelManaged rijndaelManaged = new RijndaelManaged();
            // With the block size at 256 bits the IV is 32 bytes, and the default 256-bit key
            // length also gives a 32-byte key.
            rijndaelManaged.BlockSize = keysize;

            byte[] keyBytes = rfc2898DeriveBytes.GetBytes(rijndaelManaged.KeySize / 8);
            // GetBytes continues the same derived stream, so the IV is the 32 bytes that follow
            // the key; swapping these two calls would swap key and IV and break decryption of
            // existing files.
            byte[] ivBytes = rfc2898DeriveBytes.GetBytes(rijndaelManaged.BlockSize / 8);

            rijndaelManaged.Key = keyBytes;
            rijndaelManaged.IV = ivBytes;

            return rijndaelManaged;
        }
        /// <summary>
        /// Copies a folder, decrypting each file whose extension starts with ".crypt" and copying
        /// the rest unchanged. Any file already at the target is overwritten. Subfolders are
        /// handled only when copySubDirs is true, and the flag is passed down to every level.
        /// </summary>
        internal static void DirectoryCopyDecrypt(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get information about the source directory
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // Check if the source directory exists
            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            // Cache directories before we start copying
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the destination directory
            Directory.CreateDirectory(destDirName);

            // Get the files in the source directory and copy to the destination directory
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                // The match is case-sensitive, so a file ending in ".CRYPTxml" is copied as is.
                if (file.Extension.StartsWith(".crypt"))
                {
                    CopyFileDecrypt(file.FullName, destDirName);
                }
                else
                {
                    string targetFilePath = Path.Combine(destDirName, file.Name);
                    file.CopyTo(targetFilePath, true);
                }
            }

            // If recursive and copying subdirectories, recursively call this method
            if (copySubDirs)
            {
                foreach (DirectoryInfo subDir in dirs)
                {
                    string newDestinationDir = Path.Combine(destDirName, subDir.Name);
                    DirectoryCopyDecrypt(subDir.FullName, newDestinationDir, copySubDirs);
                }
            }
        }
        /// <summary>
        /// Decrypts one file into targetFolder under a name with ".crypt" removed from the
        /// extension: "a.cryptxml" becomes "a.xml", and "a.crypt" becomes "a" once the trailing dot
        /// is trimmed. An existing target is overwritten.
        /// </summary>
        internal static void CopyFileDecrypt(string sourceFile, string targetFolder)
        {
            RijndaelManaged cryptoImplementation = GetCryptoImplementation();
            string sourcefileExtension = Path.GetExtension(sourceFile);
            // This check keeps the renaming below from producing a name equal to the source name.
            if (!sourcefileExtension.StartsWith(".crypt"))
                throw new Exception("missing .crypt file extension");
            string replacementExtension = sourcefileExtension.Replace(".crypt", ".").TrimEnd('.');
            string newFileName = Path.GetFileNameWithoutExtension(sourceFile) + replacementExtension;
            string targetFilePath = Path.Combine(targetFolder, newFileName);
            using (var inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var decryptor = new CryptoStream(inStream, cryptoImplementation.CreateDecryptor(), CryptoStreamMode.Read))
            using (var outStream = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
            {
                decryptor.CopyTo(outStream);
            }
        }
        /// <summary>
        /// Reads a log in which each non-empty line is one Base64 ciphertext from EncryptText. It
        /// decrypts every line with DecryptText and joins the results with no separator. Any
        /// failure, even in a single line, returns an empty string rather than a partial result.
        /// </summary>
        internal static string DecryptEtLogFile(string inputFile)
        {
            StringBuilder decryptedToReturn = new StringBuilder();
            try
            {
                string words;
                using (FileStream fsSource = new FileStream(inputFile,
                    FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader sr = new StreamReader(fsSource))
                {
                    words = sr.ReadToEnd();

                }

                // Lines split only on Environment.NewLine, so a file written with other line
                // endings arrives as one line and fails Base64 decoding.
                string[] linesInEncryptedText = words.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                foreach (string line in linesInEncryptedText)
                {
                    decryptedToReturn.Append(DecryptText(line));
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error decrypting EtLogFile: {ex}");
                return "";
            }
            return decryptedToReturn.ToString();
        }
        /// <summary>
        /// Decrypts a file with the shared key and parses it as XML. The file is opened before the
        /// try, so a missing file throws to the caller, while a decryption or parse error closes
        /// the file and returns null.
        /// </summary>
        internal static XmlDocument DecryptXmlFile(string inputFile)
        {
            XmlDocument stateDoc = new XmlDocument();
            FileStream fs = new FileStream(inputFile,
                FileMode.Open, FileAccess.Read, FileShare.Read);

            try
            {
                RijndaelManaged cryptoImplementation = GetCryptoImplementation();
                var cs = new CryptoStream(fs, cryptoImplementation.CreateDecryptor(), CryptoStreamMode.Read);
                var sr = new StreamReader(cs);


                string textFromDecryptedStream = sr.ReadToEnd();
                cs.Close();
                fs.Close();

                stateDoc.LoadXml(textFromDecryptedStream);
                return stateDoc;
            }

            catch (Exception)
            {
                fs.Close();
                return null;
            }
        }

        /// <summary>
        /// Returns a file's lines, decrypting first only when the extension is exactly ".p"
        /// (case-sensitive); any other file is read as plain text. Both CRLF and LF split lines and
        /// empty lines are dropped, so "a\r\n\r\nb" gives two entries. Any error returns null.
        /// </summary>
        internal static string[] DecryptPFile(string inputFile)
        {
            try
            {
                StreamReader fileInputStream;
                string fileExtension = Path.GetExtension(inputFile);
                if (fileExtension.Equals(".p"))
                {
                    RijndaelManaged cryptoImpl = GetCryptoImplementation();
                    // FileShare.Delete lets other code delete the file while it is being read.
                    using (var infile = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Delete))
                    using (var cs = new CryptoStream(infile, cryptoImpl.CreateDecryptor(), CryptoStreamMode.Read))
                    using (fileInputStream = new StreamReader(cs))
                    {
                        return fileInputStream.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
                else
                {
                    using (fileInputStream = new StreamReader(inputFile))
                    {
                        return fileInputStream.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }

            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Catching decryption error: \n{ex}");
                return null;
            }
        }

        /// <summary>
        /// Decrypts and parses a file only when its extension is exactly ".xml". Any other
        /// extension returns an empty XmlDocument without reading the file, and any error returns
        /// null, so callers must tell these outcomes apart.
        /// </summary>
        internal static XmlDocument DecryptEncryptedXmlFilesManually(string inputFile)
        {
            try
            {
                StreamReader fileInputStream;
                XmlDocument decryptedXmlFileDocument;
                string fileExtension = Path.GetExtension(inputFile);
                if (fileExtension.Equals(".xml"))
                {
                    RijndaelManaged cryptoImpl = GetCryptoImplementation();
                    using (var infile = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Delete))
                    using (var cs = new CryptoStream(infile, cryptoImpl.CreateDecryptor(), CryptoStreamMode.Read))
                    using (fileInputStream = new StreamReader(cs))
                    {
                        decryptedXmlFileDocument = new XmlDocument();
                        decryptedXmlFileDocument.LoadXml(fileInputStream.ReadToEnd());
                        return decryptedXmlFileDocument;
                    }
                }
                else
                {
                    decryptedXmlFileDocument = new XmlDocument();
                    return decryptedXmlFileDocument;
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Catching decryption error: \n{ex}");
                return null;
            }
        }
        /// <summary>
        /// Decrypts a file into a new temp file ending in ".dfu" and returns its path; the caller
        /// then owns that file. On any error the temp file is deleted and an empty string is
        /// returned.
        /// </summary>
        internal static string DecryptEEFFile(string inputFile)
        {
            string temporaryFileNameForDFU = GetTempFilePathWithExtension(".dfu");
            try
            {
                RijndaelManaged cryptoImplementation = GetCryptoImplementation();
                using (var inFile = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Delete))
                using (var decryptor = new CryptoStream(inFile, cryptoImplementation.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    // The name holds a fresh GUID, so it normally does not exist yet; if it does,
                    // its path is returned without decrypting into it.
                    if (!File.Exists(temporaryFileNameForDFU))
                    {
                        using (Stream output = File.Create(temporaryFileNameForDFU))
                        {
                            int readInt;
                            // ReadByte returns -1 at the end of the stream, and the bytes are
                            // copied one at a time until then.
                            while ((readInt = decryptor.ReadByte()) != -1)
                            {
                                output.WriteByte((byte)readInt);
                            }
                        }
                    }
                }
                return temporaryFileNameForDFU;
            }
            catch (Exception)
            {
                File.Delete(temporaryFileNameForDFU);
                return "";
            }
        }
        /// <summary>
        /// The extension is appended as given, so it must include its leading dot; the GUID name
        /// keeps separate calls from colliding.
        /// </summary>
        internal static string GetTempFilePathWithExtension(string extension)
        {
            var path = Path.GetTempPath();
            var fileName = Guid.NewGuid().ToString() + extension;
            return Path.Combine(path, fileName);
        }
        /// <summary>
        /// Reports a file as encrypted when it cannot be loaded as XML. Any exception, including a
        /// missing file or malformed plain XML, returns true.
        /// </summary>
        internal static bool IsEncrypted(string xmlFilePath)
        {

            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(xmlFilePath);
                return false;
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// Uses the static IV and a 256-bit key.
        /// </summary>
        internal static string DecryptText(string cipherText)
        {
            return DecryptText(cipherText, initVectorBytes, keysize);
        }
        /// <summary>
        /// Decrypts Base64 text made by EncryptText. The key comes from PasswordDeriveBytes over a
        /// fixed 24-character passphrase with no salt, so a given keysize always gives the same
        /// key. keysize must be a valid Rijndael key length, and the IV must be 16 bytes to match
        /// the default block size.
        /// </summary>
        internal static string DecryptText(string cipherText, byte[] initVectorBytes, int keysize)
        {
            StringBuilder strStore = new StringBuilder();
            //hardcoded passphrase
            for (int i = 0; i < 8; i++)
            {
                strStore.Append(";" + 16);
            }

            //obviously....cipherText must be valid base64 string
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(strStore.ToString(), null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
                    {
                        using (var memoryStream = new MemoryStream(cipherTextBytes))
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                            {
                                // Padded CBC plaintext is never longer than its ciphertext, so a
                                // buffer the ciphertext's length holds all of it; only the count
                                // that Read returns is decoded as UTF-8.
                                byte[] plainTextBytes = new byte[cipherTextBytes.Length];
                                int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
                                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors DirectoryCopyDecrypt: it encrypts every file whose extension does not start with
        /// ".crypt" and copies already encrypted files unchanged, so running it over its own output
        /// does not encrypt twice.
        /// </summary>
        internal static void DirectoryCopyEncrypt(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get information about the source directory
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            // Check if the source directory exists
            if (!dir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            // Cache directories before we start copying
            DirectoryInfo[] dirs = dir.GetDirectories();

            // Create the destination directory
            Directory.CreateDirectory(destDirName);

            // Get the files in the source directory and copy to the destination directory
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                if (!file.Extension.StartsWith(".crypt"))
                {
                    CopyFileEncrypt(file.FullName, destDirName);
                }
                else
                {
                    string targetFilePath = Path.Combine(destDirName, file.Name);
                    file.CopyTo(targetFilePath, true);
                }
            }

            // If recursive and copying subdirectories, recursively call this method
            if (copySubDirs)
            {
                foreach (DirectoryInfo subDir in dirs)
                {
                    string newDestinationDir = Path.Combine(destDirName, subDir.Name);
                    DirectoryCopyEncrypt(subDir.FullName, newDestinationDir, copySubDirs);
                }
            }
        }
        /// <summary>
        /// Encrypts one file into targetFolder, inserting "crypt" after the extension's dot:
        /// "a.xml" becomes "a.cryptxml" and "a" becomes "a.crypt", the inverse of CopyFileDecrypt's
        /// renaming. A file that already has a ".crypt" extension throws, and an existing target is
        /// overwritten.
        /// </summary>
        internal static void CopyFileEncrypt(string sourceFile, string targetFolder)
        {
            RijndaelManaged cryptoImplementation = GetCryptoImplementation();
            string sourcefileExtension = Path.GetExtension(sourceFile);
            if (sourcefileExtension.StartsWith(".crypt"))
                throw new Exception("File already has .crypt file extension");
            string replacementExtension = sourcefileExtension.Length == 0 ? ".crypt" : sourcefileExtension.Replace(".", ".crypt");
            string newFileName = Path.GetFileNameWithoutExtension(sourceFile) + replacementExtension;
            string targetFilePath = Path.Combine(targetFolder, newFileName);
            using (var inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var outStream = new FileStream(targetFilePath, FileMode.Create, FileAccess.Write))
            using (var encryptor = new CryptoStream(outStream, cryptoImplementation.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // Disposing the CryptoStream writes the final padded block before the output file
                // closes.
                inStream.CopyTo(encryptor);
            }
        }
        /// <summary>
        /// A missing input or an output that cannot be written throws to the caller.
        /// </summary>
        internal static void EncryptXmlFile(string inputFile, string fileOutput)
        {
            RijndaelManaged cryptoImplementation = GetCryptoImplementation();
            using (FileStream fsIn = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Delete))
            using (FileStream fsCrypt = new FileStream(fileOutput, FileMode.Create))
            using (CryptoStream cs = new CryptoStream(fsCrypt, cryptoImplementation.CreateEncryptor(), CryptoStreamMode.Write))
            {
                // Copies in 1024-byte chunks; any input length works because the CryptoStream
                // buffers partial blocks.
                byte[] buffer = new byte[1024];
                int bytesRead = fsIn.Read(buffer, 0, buffer.Length);
                while (bytesRead > 0)
                {
                    cs.Write(buffer, 0, bytesRead);
                    bytesRead = fsIn.Read(buffer, 0, buffer.Length);
                }
                // Writes the last padded 32-byte block. Output length is the input rounded up to
                // the next multiple of 32, with a whole extra block when the input is already a
                // multiple: 40 bytes in give 64 out, and 64 give 96.
                cs.FlushFinalBlock();
            }
        }

        /// <summary>
        /// An output that cannot be written throws to the caller.
        /// </summary>
        internal static void EncryptPFileFromString(string inputText, string fileOutput)
        {
            // The output can be read back by DecryptPFile when fileOutput ends in ".p".
            RijndaelManaged cryptoImplementation = GetCryptoImplementation();
            using (FileStream fsCrypt = new FileStream(fileOutput, FileMode.Create))
            using (CryptoStream cs = new CryptoStream(fsCrypt, cryptoImplementation.CreateEncryptor(), CryptoStreamMode.Write))
            {
                byte[] buffer = new byte[1024];

                // The text is stored as UTF-8, which DecryptPFile's StreamReader reads by default;
                // an empty string still yields one 32-byte block of padding.
                MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(inputText));
                int bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                while (bytesRead > 0)
                {
                    cs.Write(buffer, 0, bytesRead);
                    bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                }
                cs.FlushFinalBlock();
            }
        }
        internal static string EncryptText(string plainText)
        {
            return EncryptText(plainText, initVectorBytes, keysize);
        }
        /// <summary>
        /// Encrypts text to Base64 with the same passphrase-derived key as DecryptText, so the two
        /// round-trip when given the same IV and keysize. For example, five UTF-8 bytes pad to one
        /// 16-byte block, which encodes to 24 Base64 characters.
        /// </summary>
        internal static string EncryptText(string plainText, byte[] initVectorBytes, int keysize)
        {
            StringBuilder strStore = new StringBuilder();
            //hardcoded passphrase
            for (int i = 0; i < 8; i++)
            {
                strStore.Append(";" + 16);
            }
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (PasswordDeriveBytes password = new PasswordDeriveBytes(strStore.ToString(), null))
            {
                byte[] keyBytes = password.GetBytes(keysize / 8);
                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes))
                    {
                        using (var memoryStream = new MemoryStream())
                        {
                            using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                            {
                                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                                // The padded final block must be written before ToArray reads the
                                // memory stream, or the last block would be missing from the
                                // result.
                                cryptoStream.FlushFinalBlock();
                                byte[] cipherTextBytes = memoryStream.ToArray();
                                return Convert.ToBase64String(cipherTextBytes);
                            }
                        }
                    }
                }
            }
        }
    }
}
