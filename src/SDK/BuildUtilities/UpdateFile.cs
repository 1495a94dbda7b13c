using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace SDK.BuildUtilities
{
    /// <summary>
    /// Sum structure containing metadata and an response binary 
    /// can be serialized to xml, the binary will be encrypted
    /// </summary>
    public class UpdateFile
    {
        /// <summary>
        /// Version fields and HW_TYPE are written to the XML in plain text; only the binary is
        /// encrypted together with them inside the AES stream.
        /// </summary>
        public uint PROD_M_BSW_Ver_Release;
        public uint PROD_M_BSW_Ver_Revision;
        public ushort HW_TYPE;

        public uint Min_Req_Bootloader_Version;

        /// <summary>
        /// Holds the payload that is serialized as base64 by XmlSerializer; SaveToFile refuses to
        /// run while it is null.
        /// </summary>
        public byte[] binary;
        /// <summary>
        /// Set by SaveToFile from the plain binary and checked again by LoadFromFile, so any value
        /// assigned before saving is overwritten.
        /// </summary>
        public byte[] integrity_check_SHA256;

        /// <summary>
        /// length of response
        /// </summary>
        public int Length
        {
            // Throws when binary is null, for example on an instance made with the default
            // constructor before binary is set.
            get { return binary.Length; }
        }

        public UpdateFile(byte[] binary,
           uint PROD_M_BSW_Ver_Release,
           uint PROD_M_BSW_Ver_Revision,
           ushort HW_TYPE,
           uint Min_Req_Bootloader_Version)
        {
            this.binary = binary;
            this.PROD_M_BSW_Ver_Release = PROD_M_BSW_Ver_Release;
            this.PROD_M_BSW_Ver_Revision = PROD_M_BSW_Ver_Revision;
            this.HW_TYPE = HW_TYPE;
            this.Min_Req_Bootloader_Version = Min_Req_Bootloader_Version;
        }

        // the default constructor is needed for serialisation
        public UpdateFile()
        {

        }

        /// <summary>
        /// Saves the <see cref="UpdateFile"/> container to a file,
        /// sets Integrity_check_sha256 to a SHA256 of the binary
        /// encrypts the binary using AES256
        /// </summary>
        /// <param name="path"></param>
        /// <param name="key"></param>
        public void SaveToFile(string path, byte[] key)
        {
            // Checked before hashing because ComputeHash would fail on a null array.
            if (binary == null) throw new ArgumentException("binary data is null!");
            // AES-256 needs exactly 32 key bytes; a null key throws here when Length is read.
            if (key.Length != 32) throw new ArgumentException("Key length invalid (must be 32 byte!)");

            //create hash
            using (SHA256 sha256Hash = SHA256.Create())
            {
                integrity_check_SHA256 = sha256Hash.ComputeHash(binary);
            }
            
            //create new AES object 
            Aes aesAlg = Aes.Create(); // create new Instance
            // Aes.Create generates a random IV per instance, so each save uses a fresh IV that
            // must be stored with the file.
            aesAlg.Key = key;           //the key
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            // Create a fileStream connected to the CryptoStream.
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                //put the IV at the beginning
                fileStream.Write(aesAlg.IV, 0, 16);
                

                // Closing the writer below also closes this CryptoStream, which writes the final
                // padded block; without the close the file would be cut short.
                CryptoStream encStream = new CryptoStream(fileStream, 
                    encryptor, CryptoStreamMode.Write);

                // Create a StreamWriter using the CryptoStream.
                TextWriter writer = new StreamWriter(encStream);

                //get the XML serializer
                XmlSerializer serializer = new XmlSerializer(typeof(UpdateFile));
                //and save into file
                serializer.Serialize(writer, this);
                // Must run before the using block ends so the cipher tail reaches the file before
                // the FileStream is disposed.
                writer.Close();
            }
        }

        /// <summary>
        /// loads a <see cref="UpdateFile"/> from an encrypted file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static UpdateFile LoadFromFile(string path, byte[] key)
        {
            //some checks first
            if (!File.Exists(path))
            {
                // Checked first so a missing file is reported as a path problem and not as a
                // decryption failure.
                throw new ArgumentException("file not found!", "path");
            }

            if (key.Length != 32)
            {
                throw new ArgumentException("key length invalid!", "key");
            }

            UpdateFile uf;

            //do the encryption stuff
            Aes aesAlg = Aes.Create();
            aesAlg.Key = key;

            // The first 16 bytes are the IV that SaveToFile writes unencrypted ahead of the
            // ciphertext.
            byte[] iv = new byte[16];
            FileStream fileStream = new FileStream(path, FileMode.Open);
            fileStream.Read(iv, 0, 16);

            aesAlg.IV = iv;

            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
            CryptoStream encStream = new CryptoStream(fileStream, decryptor, CryptoStreamMode.Read);

            XmlSerializer serializer = new XmlSerializer(typeof(UpdateFile));

            try
            {
                // A wrong key usually shows up here as a padding or XML parse error, which is
                // rethrown below as InvalidDataException.
                uf = (UpdateFile)serializer.Deserialize(encStream);
            }
            catch (Exception)
            {
                fileStream.Close();
                throw new InvalidDataException("failed loading the file, is the key valid?");
            }

            //close stream
            fileStream.Close();

            using (SHA256 sha256Hash = SHA256.Create())
            {
                // A fresh hash is compared against the stored one, so a changed binary or a
                // changed hash field both fail the check.
                byte[] hash = sha256Hash.ComputeHash(uf.binary);  //we don't want to reassign the hash that is in the uf structure
                for (int i = 0; i < hash.Length; i++)
                {
                    // Compares only as many bytes as the fresh hash has, which is 32 for SHA256.
                    if (hash[i] != uf.integrity_check_SHA256[i])
                    {
                        throw new InvalidDataException("SHA256 value invalid");
                    }
                }
            }

            return uf;
        }
    }
}
