/*
 * Settings objects are kept per user in the registry. Save serializes an object with
 * XmlSerializer, encrypts the UTF-8 text, and writes the Base64 result under the instance's key
 * name. Load reverses this through DecryptAndDeserialize. Encryption and decryption share the
 * static EncKey and IV strings, whose UTF-8 byte lengths must be valid Rijndael key and block
 * sizes. A value written with different strings cannot be read back, and Load then returns null.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;
using Business.Entities;
using System.Security.Cryptography;

namespace FormsTest.Logic
{
    /// <summary>
    /// Stores each object as XML, Rijndael-encrypted and Base64-encoded, in one value per key name
    /// under HKCU\Software\TorsaRio.
    /// </summary>
    public class RegistrySaver
    {
        private const string KeySubPath = @"Software\TorsaRio";

        internal static string EncKey = "PLACEHOLDER_ENCRYPTION_KEY_00032";
        internal static string IV = "PLACEHOLDER_IV16";

        private string _keyName;

        #region Constructors

        public RegistrySaver(string keyName)
        {
            _keyName = keyName;
        }

        #endregion
        
        /// <summary>
        /// Returns null when the value does not exist, and also when decryption or deserialization
        /// throws; only the key name is traced, not the exception.
        /// </summary>
        public static T Load<T>(string keyName) where T:class, new()
        {
            // GetTorsaRioKey creates the key when it is missing.
            RegistryKey rootKey = GetTorsaRioKey(false);
            if (rootKey == null)
                return null;

            try
            {
                string _xml = (string)rootKey.GetValue(keyName);
                if (_xml == null)
                    return null;

                return DecryptAndDeserialize<T>(_xml);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error loading key '" + keyName + "'");
                return null;
            }
            finally
            {
                // Runs on every path, including the early null return, so the opened key handle is
                // released.
                rootKey.Close();
            }
        }

        /// <summary>
        /// Expects the Base64 text produced by Save. A bad Base64 string, a wrong key or malformed
        /// XML throws from here instead of returning null.
        /// </summary>
        public static T DecryptAndDeserialize<T>(string base64Data)
        {
            string _xml = DecryptBase64(base64Data, EncKey);
            
            XmlSerializer s = new XmlSerializer(typeof(T));
            StringReader r = new StringReader(_xml);
            
            T instance = (T)s.Deserialize(r);

            return instance;
        }

        public virtual T Load<T>() where T : class, new()
        {
            return Load<T>(_keyName);
        }

        /// <summary>
        /// The value is overwritten on each call; the parent key is created if it is missing.
        /// </summary>
        public void Save<T>(T instance) where T : class, new()
        {
            StringBuilder sb = new StringBuilder();
            StringWriter wr = new StringWriter(sb);

            XmlSerializer s  = new XmlSerializer(typeof(T));
            s.Serialize(wr, instance);
            
            string _xml     = wr.ToString();
            string encrypted  = EncryptBase64(_xml, EncKey);

            // Opened writable because SetValue fails on a read-only handle.
            using (RegistryKey rootKey = GetTorsaRioKey(true))
            {
                rootKey.SetValue(_keyName, encrypted);
            }
        }

        #region Encryption

        private static string EncryptBase64(string data, string key)
        {
            RijndaelManaged rijndael = new RijndaelManaged();

            byte[] key_ = Encoding.UTF8.GetBytes(key);
            byte[] IV_  = Encoding.UTF8.GetBytes(IV);
            byte[] bin  = Encoding.UTF8.GetBytes(data);

            ICryptoTransform encryptor = rijndael.CreateEncryptor(key_, IV_);
            // The capacity is only an initial hint; the memory stream grows as needed.
            MemoryStream stream = new MemoryStream(data.Length * 5);
            CryptoStream cryptoStream = new CryptoStream(stream, encryptor, CryptoStreamMode.Write);

            //write encrypted Stream
            cryptoStream.Write(bin, 0, bin.Length);
            // Closing the CryptoStream writes the final padded block, so ToArray must come after
            // it; a closed MemoryStream still returns its contents.
            cryptoStream.Close();
            byte[] xxx = stream.ToArray();
            stream.Dispose();

            //Get base64
            string base64 = Convert.ToBase64String(xxx);

            return base64;
        }

        private static string DecryptBase64(string data, string key)
        {
            RijndaelManaged rijndael = new RijndaelManaged();

            byte[] key_ = Encoding.UTF8.GetBytes(key);
            byte[] IV_  = Encoding.UTF8.GetBytes(IV);
            byte[] bin  = Convert.FromBase64String(data);
            // Ciphertext is about three quarters of the Base64 length, and the plaintext is never
            // longer. For example, 44 Base64 characters give 32 bytes, against a buffer of 220.
            byte[] buf = new byte[data.Length*5];

            int bytesRead;
            // Disposed also when Read throws, as it does for a value encrypted with another key
            // or corrupted.
            using (ICryptoTransform decryptor = rijndael.CreateDecryptor(key_, IV_))
            using (MemoryStream stream = new MemoryStream(data.Length * 5))
            {
                stream.Write(bin, 0, bin.Length);
                // The CryptoStream reads from the current position, so the stream is rewound after
                // being filled.
                stream.Seek(0, SeekOrigin.Begin);

                using (CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read))
                {
                    // read data
                    bytesRead = cryptoStream.Read(buf, 0, buf.Length);
                }
            }

            // Only the bytes actually returned by Read are decoded; the rest of the buffer is
            // unused.
            string ret = Encoding.UTF8.GetString(buf, 0, bytesRead);
            return ret;
        }

        #endregion

        #region Registry functions
        
        public static RegistryKey GetTorsaRioKey(bool writeable)
        {
            // A key that is created here is already open for writing, whatever writeable asked
            // for.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(KeySubPath, writeable);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(KeySubPath);
            }

            return key;
        }

        internal static void DeleteAll()
        {
            // DeleteSubKey throws if the key is missing or has subkeys of its own; its values are
            // removed with it.
            Registry.CurrentUser.DeleteSubKey(KeySubPath);
        }
        
        #endregion
    }
}
