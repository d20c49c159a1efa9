// A stand-in for the game engine (not the engine itself): there is no keyboard, so a test or host
// presses keys with Input.Press; the engine's frame step ends each frame with Input.EndFrame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Backspace, Tab, Return, Escape, Space, Delete, Insert, Home, End, PageUp, PageDown,
		Plus, Minus, Equals, Comma, Period, Slash, Backslash,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt
	}

	public static class Input
	{
		private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		/// <summary>
		/// Stand-in only: presses a key for one frame. GetKeyDown and GetKey are true for it until the
		/// end of the next frame step, GetKeyUp during the step after that.
		/// </summary>
		public static void Press(KeyCode aKey)
		{
			keysDown.Add(aKey);
		}

		/// <summary>
		/// Stand-in only: called by the frame step at the end of each frame; the pressed keys are
		/// released.
		/// </summary>
		internal static void EndFrame()
		{
			keysUp = keysDown;
			keysDown = new HashSet<KeyCode>();
		}

		public static bool GetKey(KeyCode aKey)
		{
			return keysDown.Contains(aKey);
		}

		public static bool GetKeyDown(KeyCode aKey)
		{
			return keysDown.Contains(aKey);
		}

		public static bool GetKeyUp(KeyCode aKey)
		{
			return keysUp.Contains(aKey);
		}
	}
}
