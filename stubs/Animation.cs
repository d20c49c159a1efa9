// A stand-in for the game engine (not the engine itself): an Animation holds named states and
// whether it plays; nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public bool enabled;

		internal AnimationState(string aName)
		{
			name = aName;
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>
		/// The names of the clips, one state each; a "Default" state when none is named.
		/// </summary>
		[SerializeField]
		private List<string> m_Clips = new List<string>();

		private List<AnimationState> states;
		private bool playing;

		public bool isPlaying
		{
			get { return playing; }
		}

		public bool Play()
		{
			return Play(States()[0].name);
		}

		public bool Play(string anAnimation)
		{
			AnimationState found = States().Find(each => each.name == anAnimation);

			if (found == null)
			{
				return false;
			}

			foreach (AnimationState each in states)
			{
				each.enabled = each == found;
			}

			playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState each in States())
			{
				each.enabled = false;
			}

			playing = false;
		}

		public IEnumerator GetEnumerator()
		{
			return States().GetEnumerator();
		}

		private List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();

				foreach (string clip in m_Clips)
				{
					states.Add(new AnimationState(clip));
				}

				if (states.Count == 0)
				{
					states.Add(new AnimationState("Default"));
				}
			}

			return states;
		}
	}
}
