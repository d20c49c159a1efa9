// A stand-in for the game engine (not the engine itself): there is no network, so a request is
// recorded and completes at once with an empty answer.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWW
	{
		/// <summary>
		/// Stand-in only: every request made, in order.
		/// </summary>
		public static List<WWW> requests = new List<WWW>();

		/// <summary>
		/// Stand-in only: the body sent with the request (null for a plain GET).
		/// </summary>
		public readonly byte[] postData;

		private readonly string urlValue;

		public WWW(string anUrl) : this(anUrl, null)
		{
		}

		public WWW(string anUrl, byte[] somePostData)
		{
			urlValue = anUrl;
			postData = somePostData;
			requests.Add(this);
		}

		public string url
		{
			get { return urlValue; }
		}

		public bool isDone
		{
			get { return true; }
		}

		public string text
		{
			get { return ""; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}

		public string error
		{
			get { return null; }
		}
	}
}
