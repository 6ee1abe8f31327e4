// Stand-in for JsonFx (JsonFx.Json.JsonReader): a plain stand-in, not the JsonFx library. It hands
// the text on to Newtonsoft.Json, which fills the caller's class (public fields, arrays) for real.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			// Fields that a constructor already filled (arrays, lists) are replaced, not added to.
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		public static T Deserialize<T>(string value)
		{
			return JsonConvert.DeserializeObject<T>(value, settings);
		}
	}
}
