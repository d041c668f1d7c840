/*
 * Turns an object into XML with XmlSerializer, encrypts the UTF-8 text with Rijndael under a key
 * derived from a passphrase, and Base64-encodes the result. StringToObject reverses these steps,
 * and can skip decryption when it is given plain XML. ObjectToString and the one-argument
 * StringToObject both use EncKey, so a report can only be read back under the same value it was
 * written with.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace Business.Entities
{
    /// <summary>
    /// The error-report format: an object as XML, Rijndael-encrypted and Base64-encoded, and back.
    /// </summary>
    public static class ObjectStreamer
    {
        public static string EncKey = "PLACEHOLDER_REPORT_KEY";

        public static string ObjectToXml(object o)
        {
            StringWriter w = new StringWriter();
            // Serializes by the runtime type, so a derived report keeps its own fields; the
            // reading side must name that same type as T.
            new XmlSerializer(o.GetType()).Serialize(w, o);
            return w.ToString();
        }

        public static string ObjectToString(object o)
        {
            return EncryptBase64(ObjectToXml(o), EncKey);
        }

        public static T StringToObject<T>(string data)
        {
            return StringToObject<T>(data, false);
        }

        /// <param name="isXml">True when data is the plain XML (as ObjectToXml gives it).</param>
        public static T StringToObject<T>(string data, bool isXml)
        {
            string xml = isXml ? data : DecryptBase64(data, EncKey);
            return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
        }

        public static string EncryptBase64(string data, string key)
        {
            using (ICryptoTransform t = CreateCipher(key).CreateEncryptor())
            {
                byte[] bin = Encoding.UTF8.GetBytes(data);
                return Convert.ToBase64String(t.TransformFinalBlock(bin, 0, bin.Length));
            }
        }

        public static string DecryptBase64(string data, string key)
        {
            using (ICryptoTransform t = CreateCipher(key).CreateDecryptor())
            {
                byte[] bin = Convert.FromBase64String(data.Trim());
                return Encoding.UTF8.GetString(t.TransformFinalBlock(bin, 0, bin.Length));
            }
        }

        private static Rijndael CreateCipher(string key)
        {
            byte[] k = Encoding.UTF8.GetBytes(key);
            Rijndael r = Rijndael.Create();
            // SHA-256 of the passphrase gives 32 bytes, a 256-bit key, and MD5 gives 16 bytes, the
            // size of the default 128-bit block. So any passphrase length works, and the same
            // passphrase always gives the same key and IV.
            r.Key = SHA256.Create().ComputeHash(k);
            r.IV = MD5.Create().ComputeHash(k);
            return r;
        }
    }
}
