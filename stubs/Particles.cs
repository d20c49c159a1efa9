// A stand-in for the game engine (not the engine itself): a particle system counts its particles,
// each with an age, and is advanced by the frame step; nothing is drawn or moved.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Particles emitted a second while playing with emission on (stand-in's simple rate).
		/// </summary>
		private const float EmissionRate = 10f;

		[SerializeField]
		private bool m_Loop = true;
		[SerializeField]
		private float m_Duration = 5f;
		[SerializeField]
		private float m_StartLifetime = 5f;
		[SerializeField]
		private float m_StartSpeed = 5f;
		[SerializeField]
		private bool m_PlayOnAwake = true;
		[SerializeField]
		private bool m_EmissionEnabled = true;

		// The instance id this system woke as (0: not yet), see Wake.
		private int wokenId;
		private bool playing;
		private bool paused;
		private float playTime;
		private float emitDue;
		private List<float> particleAges = new List<float>();

		public struct EmissionModule
		{
			private ParticleSystem system;

			internal EmissionModule(ParticleSystem aSystem)
			{
				system = aSystem;
			}

			public bool enabled
			{
				get { return system.m_EmissionEnabled; }
				set { system.m_EmissionEnabled = value; }
			}
		}

		public bool loop
		{
			get { Wake(); return m_Loop; }
			set { Wake(); m_Loop = value; }
		}

		public float duration
		{
			get { Wake(); return m_Duration; }
		}

		public float startLifetime
		{
			get { Wake(); return m_StartLifetime; }
			set { Wake(); m_StartLifetime = value; }
		}

		public float startSpeed
		{
			get { Wake(); return m_StartSpeed; }
			set { Wake(); m_StartSpeed = value; }
		}

		public bool playOnAwake
		{
			get { Wake(); return m_PlayOnAwake; }
			set { Wake(); m_PlayOnAwake = value; }
		}

		public EmissionModule emission
		{
			get { Wake(); return new EmissionModule(this); }
		}

		public bool isPlaying
		{
			get { Wake(); return playing; }
		}

		public int particleCount
		{
			get { Wake(); return particleAges.Count; }
		}

		public void Play()
		{
			Play(true);
		}

		/// <summary>
		/// A stopped system starts from the beginning, a paused one (Simulate) goes on.
		/// </summary>
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Wake();

				if (!system.playing && !system.paused)
				{
					system.playTime = 0f;
					system.emitDue = 0f;
				}

				system.playing = true;
				system.paused = false;
			}
		}

		/// <summary>
		/// Emission stops; the particles already out live on to their lifetime.
		/// </summary>
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Wake();
				system.playing = false;
				system.paused = false;
			}
		}

		public void Emit(int aCount)
		{
			Wake();

			for (int i = 0; i < aCount; i++)
			{
				particleAges.Add(0f);
			}
		}

		/// <summary>
		/// True while the system plays (or is paused) and still has time to emit (it loops, or its
		/// duration is not over), or while any of its particles lives.
		/// </summary>
		public bool IsAlive()
		{
			Wake();
			return ((playing || paused) && (m_Loop || playTime < m_Duration)) || particleAges.Count > 0;
		}

		/// <summary>
		/// Advances the system (and its children) by aTime as if that time had been played, restart
		/// clearing it first, then pauses it as the engine does: the frame step leaves a paused
		/// system alone, and Play goes on from there.
		/// </summary>
		public void Simulate(float aTime, bool withChildren, bool restart)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Wake();

				if (restart)
				{
					system.particleAges.Clear();
					system.playTime = 0f;
					system.emitDue = 0f;
				}

				system.Advance(aTime, true);
				system.paused = system.m_Loop || system.playTime < system.m_Duration;
				system.playing = false;
			}
		}

		/// <summary>
		/// The engine's Awake for this system, run on its first use (any member) or the next frame
		/// step, once its object has been awake (the core sends Awake to scripts only): a copy made by
		/// Instantiate drops the particles and state it was copied with, and playOnAwake starts it.
		/// </summary>
		private void Wake()
		{
			if (wokenId == m_Id || !m_Awoken)
			{
				return;
			}

			if (wokenId != 0)
			{
				particleAges = new List<float>();
				playing = paused = false;
			}

			wokenId = m_Id;

			if (m_PlayOnAwake)
			{
				Play(false);
			}
		}

		internal override void OnEngineStep(float aDeltaTime)
		{
			Wake();

			if (!paused)
			{
				Advance(aDeltaTime, playing);
			}
		}

		/// <summary>
		/// Ages the particles (those past their lifetime die), and when emitting moves the system's
		/// time on and emits at the stand-in's rate while emission is on; a system that does not loop
		/// stops at the end of its duration.
		/// </summary>
		private void Advance(float aDeltaTime, bool isEmitting)
		{
			for (int i = particleAges.Count - 1; i >= 0; i--)
			{
				particleAges[i] += aDeltaTime;

				if (particleAges[i] >= m_StartLifetime)
				{
					particleAges.RemoveAt(i);
				}
			}

			if (!isEmitting)
			{
				return;
			}

			float emitTime = m_Loop ? aDeltaTime : Mathf.Clamp(m_Duration - playTime, 0f, aDeltaTime);
			playTime += aDeltaTime;

			if (m_EmissionEnabled)
			{
				emitDue += emitTime * EmissionRate;
				int count = (int)emitDue;
				emitDue -= count;
				Emit(count);
			}

			if (!m_Loop && playTime >= m_Duration)
			{
				playing = false;
			}
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}
	}
}
