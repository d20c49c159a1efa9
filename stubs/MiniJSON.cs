// A stand-in for the MiniJSON helper the game's web page code expects: the parsing is handed to
// Newtonsoft.Json and the result given in MiniJSON's plain types.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Gives Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or
		/// null; malformed input gives null.
		/// </summary>
		public static object Deserialize(string aJson)
		{
			if (aJson == null)
			{
				return null;
			}

			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(aJson)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					reader.FloatParseHandling = FloatParseHandling.Double;
					JToken token = JToken.ReadFrom(reader);

					if (reader.Read())
					{
						return null;
					}

					return Convert(token);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JToken aToken)
		{
			switch (aToken.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)aToken).Properties())
					{
						dictionary[property.Name] = Convert(property.Value);
					}
					return dictionary;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)aToken)
					{
						list.Add(Convert(item));
					}
					return list;
				case JTokenType.Integer:
					object value = ((JValue)aToken).Value;
					return value is long ? value : (object)(double)aToken;
				case JTokenType.Float:
					return (double)aToken;
				case JTokenType.String:
					return (string)aToken;
				case JTokenType.Boolean:
					return (bool)aToken;
				default:
					return null;
			}
		}
	}
}
