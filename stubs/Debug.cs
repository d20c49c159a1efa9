// A stand-in for the game engine (not the engine itself): the log goes to the console, and nothing
// is drawn.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object aMessage)
		{
			System.Console.WriteLine(aMessage);
		}

		public static void Log(object aMessage, Object aContext)
		{
			Log(aMessage);
		}

		public static void LogWarning(object aMessage)
		{
			System.Console.WriteLine("Warning: " + aMessage);
		}

		public static void LogWarning(object aMessage, Object aContext)
		{
			LogWarning(aMessage);
		}

		public static void LogError(object aMessage)
		{
			System.Console.WriteLine("Error: " + aMessage);
		}

		public static void LogError(object aMessage, Object aContext)
		{
			LogError(aMessage);
		}

		public static void DrawRay(Vector3 aStart, Vector3 aDirection, Color aColor)
		{
		}

		public static void DrawLine(Vector3 aStart, Vector3 anEnd, Color aColor)
		{
		}
	}
}
