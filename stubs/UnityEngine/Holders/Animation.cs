// Stand-in for UnityEngine (engine): animation as plain holders. Animator keeps its float and bool parameters by name
// hash; nothing is animated. StateMachineBehaviour gives the overridable state callbacks.
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		/// <summary>No state is played (see Animator): the state's hash is 0.</summary>
		public bool IsName(string name) { return Animator.StringToHash(name) == 0; }
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>Float and bool parameters kept by hash (SetTrigger stays set until ResetTrigger).</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		/// <summary>CRC-32 of the name, as Unity's hash.</summary>
		public static int StringToHash(string name)
		{
			uint lCrc = 0xFFFFFFFFu;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
			{
				lCrc ^= b;
				for (int k = 0; k < 8; k++)
					lCrc = (lCrc & 1) != 0 ? (lCrc >> 1) ^ 0xEDB88320u : lCrc >> 1;
			}
			return (int)~lCrc;
		}

		public void SetFloat(string name, float value) { m_Floats[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Floats[id] = value; }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

		public float GetFloat(int id)
		{
			float lValue;
			return m_Floats.TryGetValue(id, out lValue) ? lValue : 0f;
		}

		public void SetInteger(string name, int value) { }

		public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }

		public bool GetBool(int id)
		{
			bool lValue;
			return m_Bools.TryGetValue(id, out lValue) && lValue;
		}

		public void SetTrigger(string name) { m_Bools[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { m_Bools[StringToHash(name)] = false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	public sealed class Animation : Behaviour
	{
		bool m_Playing;
		float m_End;

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		/// <summary>Playing from Play until Stop, or until the clip's length has passed (never for a looping clip).</summary>
		public bool isPlaying
		{
			get
			{
				if (m_Playing && m_End > 0f && Time.time >= m_End)
					m_Playing = false;
				return m_Playing;
			}
		}

		public bool Play() { return Play(clip != null ? clip.name : null); }

		public bool Play(string animation)
		{
			m_Playing = true;
			bool lLoops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (clip != null && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong));
			m_End = clip != null && !lLoops ? Time.time + clip.length : 0f;
			return true;
		}
	}

	/// <summary>The callbacks an animator state calls on its behaviours; each does nothing by default.</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
	}
}

namespace UnityEngine.Animations
{
	/// <summary>The controller playable handed to state callbacks (no animator state calls them here).</summary>
	public struct AnimatorControllerPlayable
	{
		public void SetTrigger(string name) { }
	}
}
