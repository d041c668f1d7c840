/*
 * JSON backend contract: read objects from strings or streams, write strings.
 */
using System.IO;

namespace EvvoMex.Core
{
    public interface IJsonApi
    {
        T Deserialize<T>(string json);

        T Deserialize<T>(Stream data);

        string Serialize(object o);
    }
}
