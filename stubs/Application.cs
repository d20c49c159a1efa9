// A stand-in for the game engine (not the engine itself): the application runs as a desktop player
// outside a web page, so calls meant for the page are recorded and logged instead of sent.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// Stand-in only: every ExternalCall ("Call: fn(arg1, arg2)") and ExternalEval ("Eval: script"),
		/// in order.
		/// </summary>
		public static List<string> externalCalls = new List<string>();

		public static int targetFrameRate = -1;
		public static bool runInBackground = false;

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>
		/// The Assets folder under the working folder, read on each access.
		/// </summary>
		public static string dataPath
		{
			get { return Path.Combine(Environment.CurrentDirectory, "Assets"); }
		}

		/// <summary>
		/// A folder under the user's local application data, made on first use as the engine does.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// No web page holds the player, so there is no address.
		/// </summary>
		public static string absoluteURL
		{
			get { return ""; }
		}

		public static void ExternalCall(string aFunctionName, params object[] someArgs)
		{
			string call = "Call: " + aFunctionName + "(" + string.Join(", ", someArgs ?? new object[0]) + ")";
			externalCalls.Add(call);
			Debug.Log("[Application] ExternalCall(). " + call);
		}

		public static void ExternalEval(string aScript)
		{
			string call = "Eval: " + aScript;
			externalCalls.Add(call);
			Debug.Log("[Application] ExternalEval(). " + call);
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Settable by a test or host (the stand-in has no window).
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}
}
