// Stand-in for UnityEngine (engine): MonoBehaviour (coroutines, Invoke) and the yield instructions
// (WaitForSeconds, AsyncOperation...). The messages (Awake, Start, Update...) are found by name by the Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal bool m_EnableSent;

		// ---- coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopCoroutine(Coroutine routine) { routine?.Stop(); }

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_Coroutines.ToArray())
				if (c.m_Owner == this)
					c.Stop();
		}

		// ---- invoke ----

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		/// <summary>
		/// The repeat rate is not checked here, whereas Unity's InvokeRepeating throws for a rate
		/// of zero or less.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.s_Invokes.Add(new Engine.InvokeEntry { m_Owner = this, m_Method = methodName, m_Time = Time.s_Time + time, m_Rate = repeatRate });
		}

		public void CancelInvoke() { Engine.s_Invokes.RemoveAll(i => i.m_Owner == this); }

		public void CancelInvoke(string methodName) { Engine.s_Invokes.RemoveAll(i => i.m_Owner == this && i.m_Method == methodName); }
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal Func<bool> m_Ready;
		internal int m_Phase;
		internal int m_YieldFrame;
		internal bool m_Done;
		internal Coroutine m_Waiter;

		internal Coroutine() { }

		internal void Stop()
		{
			m_Done = true;
			Engine.s_Coroutines.Remove(this);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_End;
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public float waitTime { get; set; }
		public override bool keepWaiting
		{
			get
			{
				if (m_End == 0f)
					m_End = Time.realtimeSinceStartup + waitTime;
				return Time.realtimeSinceStartup < m_End;
			}
		}
	}

	/// <summary>An operation the Engine completes at the next frame (at once when allowSceneActivation is true).</summary>
	public class AsyncOperation : YieldInstruction
	{
		internal Action m_OnDone;
		float m_Progress;
		bool m_Done;

		public AsyncOperation() { Engine.s_AsyncOps.Add(this); }

		internal AsyncOperation(Action onDone) : this() { m_OnDone = onDone; }

		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		/// <summary>Called once a frame by the Engine until done.</summary>
		internal void Step()
		{
			if (!allowSceneActivation)
			{
				m_Progress = 0.9f;
				return;
			}
			Engine.s_AsyncOps.Remove(this);
			try
			{
				m_OnDone?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			m_Progress = 1f;
			m_Done = true;
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}
}
