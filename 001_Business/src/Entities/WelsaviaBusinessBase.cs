/*
 * Gives derived entities two deep-copy methods: Clone round-trips the object through JSON and
 * CloneBinary through a BinaryFormatter in memory, and both cast the copy to T.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using Newtonsoft.Json;

namespace Business.Entities
{
    [Serializable]
    public abstract class WelsaviaBusinessBase<T>
    {
        public T Clone()
        {
            // Members holding default values are left out of the JSON, so in the copy they keep
            // whatever value constructing T gives them.
            var settings = new JsonSerializerSettings() {DefaultValueHandling = DefaultValueHandling.Ignore};
            var serialized = JsonConvert.SerializeObject(this, Formatting.None, settings);
            var t = JsonConvert.DeserializeObject<T>(serialized, settings);

            return t; 
        }

        public T CloneBinary()
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();

            bf.Serialize(ms, this);

            // Rewinds the stream so Deserialize starts at the first byte written.
            ms.Seek(0, SeekOrigin.Begin);

            T r = (T)bf.Deserialize(ms);
            return r;
        }
    }
}
