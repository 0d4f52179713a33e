// Stand-in for the Unity engine: yield instructions, coroutines and asynchronous operations.
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal int m_Frame;
		internal float m_ResumeAt;
		internal object m_Wait;

		internal bool Ready()
		{
			if (m_Frame == Time.frameCount) return false;
			if (m_Wait is WaitForSeconds) return Time.time >= m_ResumeAt;
			if (m_Wait is Coroutine) return ((Coroutine)m_Wait).m_Done;
			if (m_Wait is AsyncOperation) return ((AsyncOperation)m_Wait).isDone;
			if (m_Wait is CustomYieldInstruction) return !((CustomYieldInstruction)m_Wait).keepWaiting;
			// A WaitForEndOfFrame falls through to here and resumes in the next frame's coroutine
			// pass, unlike Unity, which resumes it at the end of the same frame.
			return true;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// Finishes in the next frame (Engine.RunFrame), running its work then.
	public class AsyncOperation : YieldInstruction
	{
		internal System.Action m_Work;
		bool m_Done;
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1f : 0f; } }
		internal AsyncOperation(System.Action work) { m_Work = work; Engine.s_Pending.Add(this); }
		internal void Finish() { if (m_Work != null) m_Work(); m_Done = true; }
	}
}
