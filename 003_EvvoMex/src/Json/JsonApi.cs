using System;

using System.IO;

using System.Text;



using Newtonsoft.Json;

using EvvoMex.Core;



namespace EvvoMex.Json

{
	/// <summary>

	/// JsonApi.

	/// </summary>

	public class JsonApi : IJsonApi

	{

		/// <summary>

		/// Deserializes JSON object.

		/// </summary>

		/// <typeparam name="T">Entity type.</typeparam>

		/// <param name="json">JSON string to deserialize.</param>

		/// <returns>Entity object.</returns>

		public T Deserialize<T>(string json)

		{

			// Unknown JSON properties are skipped instead of throwing, so a server that adds
			// fields does not break deserialization.
			JsonSerializerSettings settings = new JsonSerializerSettings();

			settings.MissingMemberHandling = MissingMemberHandling.Ignore;

			return JsonConvert.DeserializeObject<T>(json, settings);

		}



		/// <summary>
		/// Deserializes JSON from a stream holding UTF-16LE text without BOM, as HtmlResult writes it.
		/// </summary>
		public T Deserialize<T>(Stream data)
		{
			return Deserialize<T>(new StreamReader(data, new UnicodeEncoding(false, false)).ReadToEnd());
		}



		/// <summary>

		/// Serializes object to JSON.

		/// </summary>

		/// <param name="o">Object to serialize.</param>

		/// <returns>Serialized JSON string.</returns>

		public string Serialize(object o)

		{

			// Default values such as zero, false and null are left out of the output, so the
			// receiver cannot tell them from absent fields.
			JsonSerializerSettings settings = new JsonSerializerSettings();

			settings.DefaultValueHandling = DefaultValueHandling.Ignore;

			return JsonConvert.SerializeObject(o, Formatting.None, settings);

		}

	}

}
