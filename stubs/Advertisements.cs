// A stand-in for the game engine's ads service (not the service itself): there is no ad network,
// so no ad is ready unless a test makes one ready with SetReady.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static Dictionary<string, ShowResult> readyPlacements = new Dictionary<string, ShowResult>();

		/// <summary>
		/// Stand-in only: makes a placement ready (null or "" for the default one); showing it ends with
		/// the given result.
		/// </summary>
		public static void SetReady(string aPlacementId, ShowResult aResult)
		{
			readyPlacements[aPlacementId ?? ""] = aResult;
		}

		public static bool IsReady()
		{
			return IsReady(null);
		}

		public static bool IsReady(string aPlacementId)
		{
			return readyPlacements.ContainsKey(aPlacementId ?? "");
		}

		public static void Show()
		{
			Show(null, null);
		}

		public static void Show(string aPlacementId)
		{
			Show(aPlacementId, null);
		}

		public static void Show(string aPlacementId, ShowOptions someOptions)
		{
			string key = aPlacementId ?? "";
			ShowResult result = ShowResult.Failed;

			if (readyPlacements.TryGetValue(key, out result))
			{
				readyPlacements.Remove(key);
			}

			Debug.Log("[Advertisement] Show(). Placement '" + key + "': " + result);

			if (someOptions != null && someOptions.resultCallback != null)
			{
				someOptions.resultCallback(result);
			}
		}
	}
}
