/*
 * Keeps an in-memory, lock-guarded list of name/value pairs in which both parts are encrypted,
 * with typed getters and setters over it and import and export through an encrypted XML file.
 * Names are encrypted with one random IV made for the whole process, and lookups rely on
 * re-encrypting a name with that IV to reproduce the stored key. Values get a fresh IV on every
 * write, which is kept in front of the ciphertext. Strings holding ';' are spread over indexed
 * keys (name0, name1, …), and GetList joins them back, falling back to the plain key.
 * SetSessionSetup and GetSessionSetup map each SessionSetup property to these keys by its JSON
 * property name.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Security.Cryptography;
using RestApi.TableDefinition;
using Newtonsoft.Json;

namespace UserDataManagement
{
    static class EncryptedUserData
    {
        /// <summary>
        /// Passed unchanged as the key size argument to every CryptFunctions call here.
        /// </summary>
        private const int Keysize = 256;

        /// <summary>
        /// Each public property of SessionSetup must carry a JsonPropertyAttribute and be of type
        /// string, because the attribute is dereferenced and the value is cast without checks. Null
        /// values are skipped, so whatever was stored for them before stays.
        /// </summary>
        internal static void SetSessionSetup(SessionSetup sessionSetup)
        {
            PropertyInfo[] properties = sessionSetup.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                JsonPropertyAttribute attribut = (JsonPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(JsonPropertyAttribute));
                string attributeName = attribut.PropertyName;
                string value = (string)property.GetValue(sessionSetup);
                if (value == null) continue;

                // A value without ';' is stored under the JSON name itself, while "a;b" goes to
                // name0 = "a" and name1 = "b".
                if (value.Split(new char[] { ';' }).Length == 1)
                {
                    Set(attributeName, value);
                }
                else
                {
                    SetMultiValueInDbHelperFunction(attributeName, value);
                }
            }
        }

        /// <summary>
        /// Builds a new SessionSetup and fills every property from the store, with multi-value keys
        /// joined by ';'. When a lookup throws ArgumentException because nothing was stored, that
        /// property becomes null instead of failing the whole call.
        /// </summary>
        internal static SessionSetup GetSessionSetup()
        {
            SessionSetup returnSS = new SessionSetup();
            PropertyInfo[] properties = returnSS.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                JsonPropertyAttribute attribut = (JsonPropertyAttribute)Attribute.GetCustomAttribute(property, typeof(JsonPropertyAttribute));
                string attributeName = attribut.PropertyName;
                string propertyValue = "";
                try
                {
                    propertyValue = GetMultiValueFromDbHelperFunction(attributeName);
                }
                catch (ArgumentException)
                {
                    propertyValue = null; // => DBMS is empty because never have been set before!
                }
                property.SetValue(returnSS, propertyValue);
            }
            return returnSS;
        }

        /// <summary>
        /// Each part goes under keyName plus its zero-based index, and empty parts are kept, so
        /// "a;;b" writes three keys.
        /// </summary>
        private static void SetMultiValueInDbHelperFunction(string keyName, string keyValues)
        {
            string[] userArray = keyValues.Split(new char[] { ';' });
            int i = 0;
            for (i = 0; i < userArray.Length; i++)
            {          
                Set(keyName + i.ToString(), userArray[i]);
            }          
        }
        
        /// <summary>
        /// Appends ';' after each item from GetList and then cuts the last character, so ["a","b"]
        /// becomes "a;b;" and then "a;b".
        /// </summary>
        private static string GetMultiValueFromDbHelperFunction(string keyName)
        {
            string returnValues = "";
            List<string> users = GetList(keyName);
            foreach (string user in users)
            {
                returnValues = returnValues + user + ";";
            }
            returnValues = returnValues.Remove(returnValues.Length - 1);
            return returnValues;
        }

        /// <summary>
        /// Tells the caller of Set whether an existing key was replaced or a new one appended.
        /// </summary>
        internal enum Result
        {
            UPDATED,
            NEW
        }

        /// <summary>
        /// Key is the encrypted name and Value is "base64 IV:ciphertext". Every internal accessor
        /// takes _lockobj before using it, and the private overloads expect the caller to already
        /// hold that lock.
        /// </summary>
        private static volatile List<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

        private static object _lockobj = new object();

        /// <summary>
        /// Created once, on first use of the class, and kept for the process lifetime. All name
        /// encryption uses it, and so does SaveToFile when it decrypts names.
        /// </summary>
        private static readonly byte[] InitVectorBytes = CreateInitVector();

        /// <summary>
        /// Fills 16 bytes from the cryptographic random generator; serves both the shared name IV
        /// and each per-value IV.
        /// </summary>
        private static byte[] CreateInitVector()
        {
            byte[] iv = new byte[16];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(iv);
            }
            return iv;
        }

        /// <summary>
        /// Produces "&lt;base64 IV&gt;:&lt;ciphertext&gt;" with a new IV per call. Storing the same
        /// value twice therefore gives different strings, which is why lookups compare only keys.
        /// </summary>
        private static string EncryptValue(string value)
        {
            byte[] iv = CreateInitVector();
            return Convert.ToBase64String(iv) + ":" + CryptoModule.CryptFunctions.EncryptText(value, iv, Keysize);
        }

        /// <summary>
        /// Splits at the first ':', which works because base64 text contains no ':'. Without any
        /// ':', IndexOf returns -1 and Substring throws.
        /// </summary>
        private static string DecryptValue(string storedValue)
        {
            int separator = storedValue.IndexOf(':');
            byte[] iv = Convert.FromBase64String(storedValue.Substring(0, separator));
            return CryptoModule.CryptFunctions.DecryptText(storedValue.Substring(separator + 1), iv, Keysize);
        }

        /// <summary>
        /// These internal overloads only take the lock and pass the shared list to the private
        /// overloads of the same name.
        /// </summary>
        internal static Result Set(string _name, string _value)
        {
            lock (_lockobj)
            {
                return Set(_name, _value, _entries);
            }
        }

        internal static Result Set(string _name, double _number)
        {
            lock (_lockobj)
            {
                return Set(_name, _number, _entries);
            }
        }

        internal static Result Set(string _name, bool _state)
        {
            lock (_lockobj)
            {
                return Set(_name, _state, _entries);
            }
        }

        internal static double GetDouble(string _name)
        {
            lock (_lockobj)
            {
                return GetDouble(_name, _entries);
            }
        }

        internal static List<string> GetList(string _name)
        {
            lock (_lockobj)
            {
                return GetList(_name, _entries);
            }
        }

        internal static string GetString(string _name)
        {
            lock (_lockobj)
            {
                return GetString(_name, _entries);
            }
        }

        internal static bool GetBool(string _name)
        {
            lock (_lockobj)
            {
                return GetBool(_name, _entries);
            }
        }

        /// <summary>
        /// Names containing "Dongle_ID" are encrypted as given, and every other name gets its first
        /// character lower-cased, so "UserName" and "userName" share one key. Any failure,
        /// including an empty name in First(), is rethrown as ArgumentException with the original
        /// as inner exception.
        /// </summary>
        private static Result Set(string _name, string _value, List<KeyValuePair<string, string>> _entries)
        {
            try
            {
                string encryptedName = "";
                string encryptedValue = EncryptValue(_value);
                if (_name.Contains("Dongle_ID"))
                {
                    encryptedName = CryptoModule.CryptFunctions.EncryptText(_name, InitVectorBytes, Keysize);
                }
                else
                {
                    encryptedName = CryptoModule.CryptFunctions.EncryptText(_name.First().ToString().ToLower() + _name.Substring(1), InitVectorBytes, Keysize);
                }

                foreach (KeyValuePair<string, string> entry in _entries)
                {
                    // The old pair is removed and a new one appended, so an update moves the key
                    // to the end of the list. Returning at once matters, since continuing to
                    // enumerate a changed List throws InvalidOperationException.
                    if (entry.Key.Equals(encryptedName))
                    {
                        var newEntry = new KeyValuePair<string, string>(encryptedName, encryptedValue);
                        _entries.Remove(entry);
                        _entries.Add(newEntry);
                        return Result.UPDATED;
                    }
                }

                var addEntry = new KeyValuePair<string, string>(encryptedName, encryptedValue);
                _entries.Add(addEntry);
                return Result.NEW;
            }
            catch (Exception e)
            {
                throw new ArgumentException("Error in parameter:", e.Message, e);
            }
        }

        /// <summary>
        /// Formatting with the invariant culture stores 3.5 as "3.5" whatever the machine's
        /// regional settings are.
        /// </summary>
        private static Result Set(string _name, double _number, List<KeyValuePair<string, string>> _entries)
        {
            try
            {
                string _value = _number.ToString(CultureInfo.InvariantCulture);
                string keyName = _name.First().ToString().ToLower() + _name.Substring(1);
                return Set(keyName, _value, _entries);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Error in parameter:", e.Message, e);
            }
        }

        /// <summary>
        /// Stored as the text "true" or "false", which GetBool accepts.
        /// </summary>
        private static Result Set(string _name, bool _state, List<KeyValuePair<string, string>> _entries)
        {
            try
            {
                string keyName = _name.First().ToString().ToLower() + _name.Substring(1);
                string _value = "";
                if (_state)
                {
                    _value = "true";
                }
                else
                {
                    _value = "false";
                }
                return Set(keyName, _value, _entries);
            }
            catch (Exception e)
            {
                throw new ArgumentException("Error in parameter:", e.Message, e);
            }
        }

        /// <summary>
        /// Decimal commas are turned into points before the invariant parse, so a stored "3,5"
        /// reads as 3.5. A matching entry that fails to parse is passed over, and the method ends
        /// in the same "did not find" ArgumentException as for a missing name.
        /// </summary>
        private static double GetDouble(string _name, List<KeyValuePair<string, string>> _entries)
        {
            try
            {
                string encryptedName = CryptoModule.CryptFunctions.EncryptText(_name.First().ToString().ToLower() + _name.Substring(1), InitVectorBytes, Keysize);
                foreach (KeyValuePair<string, string> entry in _entries)
                {
                    if (entry.Key.Equals(encryptedName))
                    {
                        string decryptedValue = DecryptValue(entry.Value);
                        double number = double.NaN;
                        if (double.TryParse(decryptedValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        {
                            return number;
                        }
                    }
                }

                throw new ArgumentException("did not find " + _name);
            }
            catch (Exception)
            {
                throw; // forward exception...
            }
        }

        /// <summary>
        /// Reads name0, name1, … until a lookup throws ArgumentException and returns what it found.
        /// The foreach over _entries only caps the number of attempts at the entry count. If name0
        /// is missing, it reads the plain name as a one-item list, or lets that ArgumentException
        /// reach the caller. For example, user0 and user1 give ["a","b"], and only user gives
        /// ["x"].
        /// </summary>
        private static List<string> GetList(string _name, List<KeyValuePair<string, string>> _entries)
        {
            int arrayIndex = 0;
            List<string> returnList = new List<string>();
            string nextItemInListToRead = _name.First().ToString().ToLower() + _name.Substring(1) + arrayIndex.ToString();
            string value = "";
            if (_name.Contains("Dongle_ID"))
            {
                nextItemInListToRead = _name + arrayIndex.ToString();
            }
            else
            {
                nextItemInListToRead = _name.First().ToString().ToLower() + _name.Substring(1) + arrayIndex.ToString();
            }

            foreach (KeyValuePair<string, string> entry in _entries)
            {
                try
                {
                    value = GetString(nextItemInListToRead, _entries);
                    returnList.Add(value);
                    arrayIndex++;
                    if (_name.Contains("Dongle_ID"))
                    {
                        nextItemInListToRead = _name + arrayIndex.ToString();
                    }
                    else
                    {
                        nextItemInListToRead = _name.First().ToString().ToLower() + _name.Substring(1) + arrayIndex.ToString();
                    }
                }
                catch (ArgumentException) // => no more values in container
                {
                    if (returnList.Count != 0)
                    {
                        return returnList; // => found values in container => ok...
                    }
                    else
                        break; // => did not find any values in container => break for... and read single value...
                }
            }

            if (returnList.Count != 0)
            {
                return returnList;
            }
            else
            {  // => not even a single value in list => retrieve single value
                if (_name.Contains("Dongle_ID"))
                {
                    nextItemInListToRead = _name;
                }
                else
                {
                    nextItemInListToRead = _name.First().ToString().ToLower() + _name.Substring(1);
                }
                value = GetString(nextItemInListToRead, _entries);
                returnList.Add(value);
                return returnList;
            }
        }

        /// <summary>
        /// Keeps "Dongle_ID" names unchanged, as the string Set does, and lower-cases the first
        /// character of all others. Throws ArgumentException when no key matches.
        /// </summary>
        private static string GetString(string _name, List<KeyValuePair<string, string>> _entries)
        {
            string encryptedName = "";
            if (_name.Contains("Dongle_ID"))
            {
                encryptedName = CryptoModule.CryptFunctions.EncryptText(_name, InitVectorBytes, Keysize);
            }
            else
            {
                encryptedName = CryptoModule.CryptFunctions.EncryptText(_name.First().ToString().ToLower() + _name.Substring(1), InitVectorBytes, Keysize);
            }

            foreach (KeyValuePair<string, string> entry in _entries)
            {
                if (entry.Key.Equals(encryptedName))
                {
                    return DecryptValue(entry.Value);
                }
            }

            throw new ArgumentException("did not find: " + _name);
        }

        /// <summary>
        /// Accepts "1" or "true" and "0" or "false", with the words in any letter case. Any other
        /// stored text falls through to the same "did not find" ArgumentException as a missing
        /// name.
        /// </summary>
        private static bool GetBool(string _name, List<KeyValuePair<string, string>> _entries)
        {
            string encryptedName = CryptoModule.CryptFunctions.EncryptText(_name.First().ToString().ToLower() + _name.Substring(1), InitVectorBytes, Keysize);
            foreach (KeyValuePair<string, string> entry in _entries)
            {
                if (entry.Key.Equals(encryptedName))
                {
                    string decryptedValue = DecryptValue(entry.Value);
                    if (decryptedValue.Equals("1") || (decryptedValue.ToLower().Equals("true")))
                    {
                        return true;
                    }
                    else if (decryptedValue.Equals("0") || (decryptedValue.ToLower().Equals("false")))
                    {
                        return false;
                    }
                }
            }

            throw new ArgumentException("did not find: " + _name);
        }

        /// <summary>
        /// Writes every entry, decrypted, as a child element of a sessionSetup root, holding the
        /// lock only while reading entries. It then passes the whole XML text to
        /// EncryptPFileFromString. Any failure, such as a name that is not a valid XML element
        /// name, surfaces as InvalidDataException; otherwise the method returns true.
        /// </summary>
        internal static bool SaveToFile(string _filename)
        {
            try
            {
                var writerSettings = new XmlWriterSettings()
                {
                    Indent = true,
                    Encoding = Encoding.Default
                };

                StringBuilder xmlBuilder = new StringBuilder();

                using (XmlWriter xmlWriter = XmlWriter.Create(xmlBuilder, writerSettings))
                {
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("sessionSetup");

                    lock (_lockobj)
                    {
                        foreach (KeyValuePair<string, string> entry in _entries)
                        {
                            xmlWriter.WriteElementString(CryptoModule.CryptFunctions.DecryptText(entry.Key, InitVectorBytes, Keysize),
                                DecryptValue(entry.Value));
                        }
                    }

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();
                }

                CryptoModule.CryptFunctions.EncryptPFileFromString(xmlBuilder.ToString(),_filename);      
            }
            catch (Exception)
            {
                throw new InvalidDataException("Could not write file!");
            }

            return true;
        }

        /// <summary>
        /// Adds to or replaces in-memory entries and never clears existing ones. A missing file
        /// throws FileNotFoundException before the try, and any other failure is wrapped in
        /// InvalidDataException.
        /// </summary>
        internal static bool LoadFromFile(string _filename)
        {
            if (!File.Exists(_filename))
            {
                throw new FileNotFoundException("Could not find file: " + _filename);
            }

            try
            {
                FileInfo fi = new FileInfo(_filename);
                var filename = fi.FullName;
                XmlDocument xmlDocument = CryptoModule.CryptFunctions.DecryptXmlFile(filename);
                using (XmlReader reader = new XmlNodeReader(xmlDocument))
                {
                    var treeRoot = XElement.Load(reader);
                    IEnumerable<XElement> elements = treeRoot.Elements();
                    foreach (var item in elements)
                    {
                        string itemName = "";
                        string itemValue = "";
                        
                        IEnumerable<XElement> childElements = item.Descendants();
                        // Descendants covers every nesting level, not just direct children. A leaf
                        // element is stored under its own name with its text.
                        if (!childElements.Any()) // => node does not have subnodes => only single xml element!
                        {
                            itemName = item.Name.ToString();
                            itemValue = item.Value;
                            Set(itemName, itemValue); // => store data in memory
                        }
                        else
                        {
                            // Each descendant is stored under the parent name plus its own name,
                            // so <users><a>x</a></users> gives usersa = "x". The parent key then
                            // gets a count that starts at 1, so two descendants give "3 elements
                            // in list".
                            int length = 1;
                            foreach (var childItem in childElements)
                            {
                                itemName = item.Name.ToString() + childItem.Name.ToString();
                                itemValue = childItem.Value;
                                Set(itemName, itemValue); // => store data in memory
                                length++;
                            }

                            itemName = item.Name.ToString();
                            itemValue = length.ToString() + " elements in list";
                            Set(itemName, itemValue); // => store data in memory
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new InvalidDataException("Could not read file!" + e);
            }

            return true;
        }
    }
}
