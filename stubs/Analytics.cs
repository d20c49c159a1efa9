// A stand-in for the game engine's analytics service (not the service itself): nothing is sent;
// each call is recorded and logged.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public enum Gender
	{
		Male,
		Female,
		Unknown
	}

	public static class Analytics
	{
		/// <summary>
		/// Stand-in only: every call in order, as its event name (the method's name for Transaction,
		/// SetUserGender and SetUserBirthYear) and its parameters.
		/// </summary>
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string aCustomEventName, IDictionary<string, object> someEventData)
		{
			return Record("CustomEvent", aCustomEventName, someEventData);
		}

		public static AnalyticsResult Transaction(string aProductId, decimal anAmount, string aCurrency)
		{
			return Record("Transaction", "Transaction", new Dictionary<string, object> { { "productId", aProductId }, { "amount", anAmount }, { "currency", aCurrency } });
		}

		public static AnalyticsResult SetUserGender(Gender aGender)
		{
			return Record("SetUserGender", "SetUserGender", new Dictionary<string, object> { { "gender", aGender } });
		}

		public static AnalyticsResult SetUserBirthYear(int aBirthYear)
		{
			return Record("SetUserBirthYear", "SetUserBirthYear", new Dictionary<string, object> { { "birthYear", aBirthYear } });
		}

		private static AnalyticsResult Record(string aMethod, string anEventName, IDictionary<string, object> someEventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(anEventName, someEventData));
			string parameters = someEventData == null ? "" : string.Join(", ", someEventData.Select(each => each.Key + ": " + each.Value));
			Debug.Log("[Analytics] " + aMethod + "(). " + anEventName + " {" + parameters + "}");
			return AnalyticsResult.Ok;
		}
	}
}
