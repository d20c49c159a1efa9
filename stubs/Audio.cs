// A stand-in for the game engine (not the engine itself): nothing is heard. Clips are empty
// placeholders of length 0, and every clip played is recorded in AudioSource.played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		public float length
		{
			get { return 0f; }
		}
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Stand-in only: every clip played by any source, by Play or PlayOneShot, in order.
		/// </summary>
		public static List<AudioClip> played = new List<AudioClip>();

		[SerializeField]
		private AudioClip m_Clip;
		[SerializeField]
		private float m_Volume = 1f;
		[SerializeField]
		private bool m_Loop;
		[SerializeField]
		private bool m_PlayOnAwake = true;

		// The instance id this source woke as (0: not yet), see Wake.
		private int wokenId;
		private bool playing;
		private float playTime;

		public AudioClip clip
		{
			get { Wake(); return m_Clip; }
			set { Wake(); m_Clip = value; }
		}

		public float volume
		{
			get { Wake(); return m_Volume; }
			set { Wake(); m_Volume = Mathf.Clamp01(value); }
		}

		public bool loop
		{
			get { Wake(); return m_Loop; }
			set { Wake(); m_Loop = value; }
		}

		public bool playOnAwake
		{
			get { Wake(); return m_PlayOnAwake; }
			set { Wake(); m_PlayOnAwake = value; }
		}

		public bool isPlaying
		{
			get { Wake(); return playing; }
		}

		public void Play()
		{
			Wake();

			if (m_Clip == null)
			{
				return;
			}

			played.Add(m_Clip);
			playing = true;
			playTime = 0f;
		}

		public void PlayOneShot(AudioClip aClip)
		{
			PlayOneShot(aClip, 1f);
		}

		public void PlayOneShot(AudioClip aClip, float aVolumeScale)
		{
			Wake();

			if (aClip != null)
			{
				played.Add(aClip);
			}
		}

		public void Stop()
		{
			Wake();
			playing = false;
		}

		/// <summary>
		/// The engine's Awake for this source, run on its first use (any member) or the next frame
		/// step, once its object has been awake (the core sends Awake to scripts only): a copy made by
		/// Instantiate drops the playing state it was copied with, and playOnAwake plays the clip.
		/// </summary>
		private void Wake()
		{
			if (wokenId == m_Id || !m_Awoken)
			{
				return;
			}

			wokenId = m_Id;
			playing = false;

			if (m_PlayOnAwake)
			{
				Play();
			}
		}

		/// <summary>
		/// A clip that is not looped ends once its length has played.
		/// </summary>
		internal override void OnEngineStep(float aDeltaTime)
		{
			Wake();

			if (playing && !m_Loop)
			{
				playTime += aDeltaTime;

				if (m_Clip == null || playTime >= m_Clip.length)
				{
					playing = false;
				}
			}
		}
	}
}
