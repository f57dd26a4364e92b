// Stand-in for UnityEngine (engine): animation as plain holders. Animator keeps its parameters by name hash and the state
// last played; nothing is animated. StateMachineBehaviour gives the overridable state callbacks.
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal int m_FullPath;
		internal int m_ShortName;
		internal float m_NormalizedTime;
		internal float m_Length;
		internal float m_Speed;
		internal bool m_Loop;

		public int fullPathHash { get { return m_FullPath; } }
		public int shortNameHash { get { return m_ShortName; } }
		public int nameHash { get { return m_FullPath; } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public float speedMultiplier { get { return 1f; } }
		public bool loop { get { return m_Loop; } }
		public int tagHash { get { return 0; } }

		public bool IsName(string name)
		{
			int lHash = Animator.StringToHash(name);
			return lHash == m_FullPath || lHash == m_ShortName;
		}

		public bool IsTag(string tag) { return false; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
	}

	/// <summary>Parameters kept by hash (SetTrigger stays set until ResetTrigger); Play records the state for GetCurrentAnimatorStateInfo.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
		readonly Dictionary<int, int> m_States = new Dictionary<int, int>();
		readonly Dictionary<int, float> m_StateStart = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public bool isInitialized { get { return runtimeAnimatorController != null; } }
		public int layerCount { get { return 1; } }
		public bool keepAnimatorControllerStateOnDisable { get; set; }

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
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
		public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

		public float GetFloat(int id)
		{
			float lValue;
			return m_Floats.TryGetValue(id, out lValue) ? lValue : 0f;
		}

		public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

		public int GetInteger(int id)
		{
			int lValue;
			return m_Ints.TryGetValue(id, out lValue) ? lValue : 0;
		}

		public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }

		public bool GetBool(int id)
		{
			bool lValue;
			return m_Bools.TryGetValue(id, out lValue) && lValue;
		}

		public void SetTrigger(string name) { m_Bools[StringToHash(name)] = true; }
		public void SetTrigger(int id) { m_Bools[id] = true; }
		public void ResetTrigger(string name) { m_Bools[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { m_Bools[id] = false; }

		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0f); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash) { Play(stateNameHash, -1, 0f); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, 0f); }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			int lLayer = layer < 0 ? 0 : layer;
			m_States[lLayer] = stateNameHash;
			m_StateStart[lLayer] = Time.time - (float.IsInfinity(normalizedTime) ? 0f : normalizedTime);
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer); }
		public void CrossFade(int stateHashName, float transitionDuration, int layer) { Play(stateHashName, layer); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }

		/// <summary>The state last played on the layer; normalizedTime counts seconds since then at speed (a one-second state).</summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			int lState;
			float lStart;
			m_States.TryGetValue(layerIndex, out lState);
			m_StateStart.TryGetValue(layerIndex, out lStart);
			return new AnimatorStateInfo { m_FullPath = lState, m_ShortName = lState, m_Length = 1f, m_Speed = speed, m_NormalizedTime = (Time.time - lStart) * speed };
		}

		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }
		public float GetLayerWeight(int layerIndex) { return 1f; }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }
		public void Rebind() { m_Floats.Clear(); m_Ints.Clear(); m_Bools.Clear(); }
		public void Update(float deltaTime) { }
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return null; }
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
	}

	public sealed class Animation : Behaviour
	{
		bool m_Playing;
		float m_End;
		string m_Current;

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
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

		public bool IsPlaying(string name) { return isPlaying && m_Current == name; }
		public bool Play() { return Play(clip != null ? clip.name : null); }

		public bool Play(string animation)
		{
			m_Playing = true;
			m_Current = animation;
			bool lLoops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || (clip != null && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong));
			m_End = clip != null && !lLoops ? Time.time + clip.length : 0f;
			return true;
		}

		public void Stop() { m_Playing = false; }
		public void Stop(string name) { if (m_Current == name) m_Playing = false; }
		public bool CrossFade(string animation) { return Play(animation); }
	}

	/// <summary>The callbacks an animator state calls on its behaviours; each does nothing by default.</summary>
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash, AnimatorControllerPlayable controller) { }
	}
}

namespace UnityEngine.Animations
{
	/// <summary>The controller playable handed to state callbacks; its parameters go to the animator it stands for.</summary>
	public struct AnimatorControllerPlayable
	{
		readonly Animator m_Animator;

		public AnimatorControllerPlayable(Animator animator)
		{
			m_Animator = animator;
		}

		public bool IsValid() { return m_Animator != null; }
		public void SetTrigger(string name) { m_Animator?.SetTrigger(name); }
		public void SetTrigger(int id) { m_Animator?.SetTrigger(id); }
		public void ResetTrigger(string name) { m_Animator?.ResetTrigger(name); }
		public void SetBool(string name, bool value) { m_Animator?.SetBool(name, value); }
		public bool GetBool(string name) { return m_Animator != null && m_Animator.GetBool(name); }
		public void SetFloat(string name, float value) { m_Animator?.SetFloat(name, value); }
		public float GetFloat(string name) { return m_Animator != null ? m_Animator.GetFloat(name) : 0f; }
		public void SetInteger(string name, int value) { m_Animator?.SetInteger(name, value); }
		public int GetInteger(string name) { return m_Animator != null ? m_Animator.GetInteger(name) : 0; }
	}
}
