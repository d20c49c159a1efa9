// A stand-in for the game engine's coroutines (not the engine itself): stepped once a frame after
// Update; null waits a frame, a Coroutine or IEnumerator waits for it to finish, WaitForSeconds
// waits in scaled time, WaitForEndOfFrame resumes at the end of the frame, a WWW waits until isDone.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		static readonly List<Coroutine> s_Running = new List<Coroutine>();
		static int s_Stamp;

		MonoBehaviour m_Owner;
		IEnumerator m_Routine;
		internal bool m_Done;
		object m_Wait;			// what the routine last yielded
		float m_Until;			// for WaitForSeconds
		int m_Frame, m_YieldStamp;	// when it last yielded
		Coroutine m_Waiter;		// the routine waiting for this one

		Coroutine() { }

		internal static Coroutine Start(MonoBehaviour anOwner, IEnumerator aRoutine)
		{
			if (aRoutine == null) throw new NullReferenceException("routine is null");
			if (!anOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + anOwner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = anOwner, m_Routine = aRoutine };
			s_Running.Add(c);
			c.Advance();
			return c;
		}

		void Advance()
		{
			try
			{
				if (!m_Routine.MoveNext()) { Finish(); return; }
			}
			catch (Exception e)
			{
				Engine.Report(e);
				Finish();
				return;
			}
			m_Wait = m_Routine.Current;
			m_Frame = Time.frameCount;
			m_YieldStamp = ++s_Stamp;
			if (m_Wait is WaitForSeconds) m_Until = Time.time + ((WaitForSeconds)m_Wait).m_Seconds;
			if (m_Wait is IEnumerator) m_Wait = Start(m_Owner, (IEnumerator)m_Wait);
			Coroutine child = m_Wait as Coroutine;
			if (child != null)
			{
				if (child.m_Done) m_Wait = null;
				else child.m_Waiter = this;
			}
		}

		void Finish()
		{
			m_Done = true;
			Coroutine waiter = m_Waiter;
			m_Waiter = null;
			if (waiter != null && !waiter.m_Done) waiter.Advance();
		}

		// Resumes every routine whose wait is over: the frame's pass, or the end-of-frame pass.
		internal static void Run(bool anEndOfFrame)
		{
			int stamp = s_Stamp;
			foreach (Coroutine c in s_Running.ToArray())
			{
				if (c.m_Done) continue;
				if (!c.m_Owner || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
				object wait = c.m_Wait;
				if (wait is Coroutine || (wait is WaitForEndOfFrame) != anEndOfFrame) continue;
				if (anEndOfFrame ? c.m_YieldStamp > stamp : c.m_Frame >= Time.frameCount) continue;
				if (wait is WaitForSeconds && Time.time < c.m_Until) continue;
				if (wait is WWW && !((WWW)wait).isDone) continue;
				c.Advance();
			}
			s_Running.RemoveAll(c => c.m_Done);
		}
	}
}
