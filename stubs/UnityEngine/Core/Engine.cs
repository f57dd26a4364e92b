// Stand-in for UnityEngine (engine): the player loop and Time. Engine is no Unity API: the host program and the tests
// drive it (Frame, RunFrames, RunSeconds, RunUntil, Reset...). Messages are found by name by reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled, s_FixedTime;
		internal static float s_Delta, s_UnscaledDelta;
		internal static int s_FrameCount;

		public static float deltaTime { get { return Engine.s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
		public static float time { get { return (float)(Engine.s_InFixed ? s_FixedTime : s_Time); } }
		public static float unscaledTime { get { return (float)s_Unscaled; } }
		/// <summary>
		/// Both give simulated seconds here, advanced by Engine.FrameDelta each frame, not the
		/// wall-clock time that Unity reports.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_Unscaled; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}

	public static class Engine
	{
		internal enum Msg { Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy }

		internal class InvokeEntry
		{
			public MonoBehaviour m_Owner;
			public string m_Method;
			public double m_Time;
			public float m_Rate;
		}

		const int c_PhaseNormal = 0, c_PhaseFixed = 1, c_PhaseEndOfFrame = 2;

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();
		internal static bool s_InFixed;
		static bool s_ShutDown;
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Simulated seconds per frame.</summary>
		public static float FrameDelta = 1f / 30f;

		/// <summary>Set by Application.Quit; the host stops its loop.</summary>
		public static bool QuitRequested { get; internal set; }

		// ---- the loop ----

		/// <summary>One frame: Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines, destroys.</summary>
		public static void Frame()
		{
			// Unlike Unity, which measures each frame's real duration, every frame here lasts
			// exactly FrameDelta. With the default 1/30 s and timeScale 1, deltaTime is about
			// 0.0333, so the 0.02 s FixedUpdate step below runs once or twice per frame, five
			// times every three frames.
			Time.s_UnscaledDelta = FrameDelta;
			Time.s_Delta = Math.Min(FrameDelta, Time.maximumDeltaTime) * Time.timeScale;
			Time.s_FrameCount++;
			Time.s_Time += Time.s_Delta;
			Time.s_Unscaled += FrameDelta;
			foreach (AsyncOperation op in s_AsyncOps.ToArray())
				op.Step();
			RunPass(Msg.Start);
			while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
			{
				Time.s_FixedTime += Time.fixedDeltaTime;
				s_InFixed = true;
				try
				{
					RunPass(Msg.FixedUpdate);
					ResumeCoroutines(c_PhaseFixed);
				}
				finally
				{
					s_InFixed = false;
				}
			}
			RunPass(Msg.Update);
			RunInvokes();
			ResumeCoroutines(c_PhaseNormal);
			RunPass(Msg.LateUpdate);
			ResumeCoroutines(c_PhaseEndOfFrame);
			ProcessDestroys();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				Frame();
		}

		/// <summary>Runs frames until s simulated (unscaled) seconds have passed.</summary>
		public static void RunSeconds(float s)
		{
			double lEnd = Time.s_Unscaled + s - 1e-6;
			while (Time.s_Unscaled < lEnd)
				Frame();
		}

		/// <summary>Runs frames until cond holds (checked before each frame); false if maxFrames ran out first.</summary>
		public static bool RunUntil(Func<bool> cond, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (cond())
					return true;
				Frame();
			}
			return cond();
		}

		/// <summary>Destroys every object and clears time, invokes, coroutines, the Resources registry and the PlayerPrefs in memory.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.m_Transform.m_Parent == null)
					DestroyNow(go);
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
				DestroyNow(so);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_ScriptableObjects.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_AsyncOps.Clear();
			Time.s_Time = Time.s_Unscaled = Time.s_FixedTime = 0;
			Time.s_Delta = Time.s_UnscaledDelta = 0f;
			Time.s_FrameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			FrameDelta = 1f / 30f;
			QuitRequested = false;
			s_ShutDown = false;
			Resources.Clear();
			PlayerPrefs.Unload();
		}

		/// <summary>Sends OnApplicationPause(paused) to every behaviour.</summary>
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		/// <summary>Sends OnApplicationFocus(focused) to every behaviour.</summary>
		public static void Focus(bool focused)
		{
			Application.isFocused = focused;
			Broadcast("OnApplicationFocus", focused);
		}

		/// <summary>Sends OnApplicationQuit (once) and saves the PlayerPrefs.</summary>
		public static void Shutdown()
		{
			if (s_ShutDown)
				return;
			s_ShutDown = true;
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>Marks an object tree as an asset (a prefab): not in the scene, no messages, active for its clones.
		/// Build it inactive so that no Awake runs on it.</summary>
		public static void MakePrefab(GameObject go)
		{
			foreach (Transform t in go.m_Transform.SelfAndDescendants())
				t.m_GameObject.m_Asset = true;
			go.m_ActiveSelf = true;
		}

		/// <summary>Runs the static [RuntimeInitializeOnLoadMethod] methods of an assembly (before-scene ones first).</summary>
		public static void RunRuntimeInitializers(Assembly assembly)
		{
			var lMethods = new List<KeyValuePair<MethodInfo, RuntimeInitializeOnLoadMethodAttribute>>();
			foreach (Type t in assembly.GetTypes())
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute a)
						lMethods.Add(new KeyValuePair<MethodInfo, RuntimeInitializeOnLoadMethodAttribute>(m, a));
			foreach (var kv in lMethods.OrderBy(kv => kv.Value.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1))
				Invoke(kv.Key, null, null);
		}

		// ---- messages ----

		/// <summary>The engine's own base classes (and object, ValueType), where the walks up a type's bases stop.</summary>
		internal static bool IsCoreBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject) || t == typeof(object) || t == typeof(ValueType);
		}

		/// <summary>An instance method by name and parameter count, declared below the engine's own base classes.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			var lKey = (type, name, argCount);
			if (s_Methods.TryGetValue(lKey, out MethodInfo lFound))
				return lFound;
			for (Type t = type; t != null && !IsCoreBase(t) && lFound == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						lFound = m;
						break;
					}
			s_Methods[lKey] = lFound;
			return lFound;
		}

		/// <summary>Invokes and logs what the method throws, as Unity does.</summary>
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target as Object);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target as Object);
			}
			return null;
		}

		/// <summary>Calls a named method (with one argument if a one-parameter one exists, else none); false if none.</summary>
		internal static bool Call(object target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 1);
			if (m != null)
			{
				Type p = m.GetParameters()[0].ParameterType;
				Invoke(m, target, new[] { arg == null && p.IsValueType ? Activator.CreateInstance(p) : arg });
				return true;
			}
			m = FindMethod(target.GetType(), name, 0);
			if (m == null)
				return false;
			Invoke(m, target, null);
			return true;
		}

		internal static void Send(MonoBehaviour mb, Msg msg)
		{
			switch (msg)
			{
				case Msg.Awake:
					if (mb.m_Awoken)
						return;
					mb.m_Awoken = true;
					break;
				case Msg.OnEnable:
					if (mb.m_EnableSent)
						return;
					mb.m_EnableSent = true;
					break;
				case Msg.OnDisable:
					if (!mb.m_EnableSent)
						return;
					mb.m_EnableSent = false;
					break;
				case Msg.Start:
					if (mb.m_Started)
						return;
					mb.m_Started = true;
					break;
			}
			MethodInfo m = FindMethod(mb.GetType(), msg.ToString(), 0);
			if (m == null)
				return;
			object lResult = Invoke(m, mb, null);
			if (msg == Msg.Start && lResult is IEnumerator e && mb.isActiveAndEnabled)
				StartCoroutine(mb, e);
		}

		internal static bool SendMessageTo(GameObject go, string name, object arg)
		{
			bool lFound = false;
			if (!go.activeInHierarchy)
				return false;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					lFound |= Call(c, name, arg);
			return lFound;
		}

		static void Broadcast(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				if (!mb.m_Destroyed && mb.m_Awoken)
				{
					MethodInfo m = FindMethod(mb.GetType(), name, arg == null ? 0 : 1);
					if (m != null)
						Invoke(m, mb, arg == null ? null : new[] { arg });
				}
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
				if (arg == null && !so.m_Destroyed && FindMethod(so.GetType(), name, 0) is MethodInfo m)
					Invoke(m, so, null);
		}

		static bool Eligible(MonoBehaviour mb) { return !mb.m_Destroyed && mb.m_Awoken && mb.m_Enabled && mb.m_GameObject.activeInHierarchy; }

		static void RunPass(Msg msg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!Eligible(mb))
					continue;
				if (!mb.m_Started)
				{
					Send(mb, Msg.Start);
					if (!Eligible(mb))
						continue;
				}
				if (msg != Msg.Start)
					Send(mb, msg);
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in s_Invokes.Where(i => i.m_Time <= Time.s_Time + 1e-6).ToArray())
			{
				if (!s_Invokes.Contains(i))
					continue;
				if (i.m_Owner.m_Destroyed)
				{
					s_Invokes.Remove(i);
					continue;
				}
				if (i.m_Rate > 0f)
					i.m_Time += i.m_Rate;
				else
					s_Invokes.Remove(i);
				MethodInfo m = FindMethod(i.m_Owner.GetType(), i.m_Method, 0);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + i.m_Owner.GetType().Name + "." + i.m_Method + " couldn't be called.");
				else
					Invoke(m, i.m_Owner, null);
			}
		}

		// ---- activation ----

		/// <summary>Runs a change (SetActive, SetParent) and sends Awake/OnEnable/OnDisable where activeInHierarchy changed.</summary>
		internal static void ChangeActive(GameObject go, Action change)
		{
			if (go == null)
			{
				change();
				return;
			}
			Transform[] lTree = go.m_Transform.SelfAndDescendants().ToArray();
			bool[] lBefore = lTree.Select(t => t.m_GameObject.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < lTree.Length; i++)
				if (lBefore[i] && !lTree[i].m_GameObject.activeInHierarchy)
					Deactivate(lTree[i].m_GameObject);
			for (int i = 0; i < lTree.Length; i++)
				if (!lBefore[i] && lTree[i].m_GameObject.activeInHierarchy)
					Activate(lTree[i].m_GameObject);
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
					ActivateBehaviour(mb);
		}

		static void ActivateBehaviour(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
				return;
			Send(mb, Msg.Awake);
			if (mb.m_Enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				Send(mb, Msg.OnEnable);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb)
				{
					Send(mb, Msg.OnDisable);
					mb.StopAllCoroutines();
				}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.m_Transform is RectTransform))
					ReplaceTransform(go, new RectTransform());
				return go.m_Transform;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && !r.m_Type0.IsAbstract && go.GetComponent(r.m_Type0) == null)
					AddComponent(go, r.m_Type0);
			Component c = (Component)Cloner.Create(type);
			if (c == null)
				return null;
			Attach(go, c);
			if (c is MonoBehaviour mb && go.activeInHierarchy)
				ActivateBehaviour(mb);
			return c;
		}

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
			if (c is MonoBehaviour mb)
				s_Behaviours.Add(mb);
		}

		internal static void ReplaceTransform(GameObject go, Transform t)
		{
			Transform lOld = go.m_Transform;
			t.m_GameObject = go;
			t.CopyLocal(lOld);
			t.m_Parent = lOld.m_Parent;
			if (t.m_Parent != null)
				t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(lOld)] = t;
			foreach (Transform c in lOld.m_Children)
			{
				c.m_Parent = t;
				t.m_Children.Add(c);
			}
			go.m_Components[0] = t;
			go.m_Transform = t;
			lOld.m_Destroyed = true;
		}

		// ---- destroy ----

		static void ProcessDestroys()
		{
			while (true)
			{
				var lDue = s_PendingDestroy.Where(kv => kv.Value <= Time.s_Time + 1e-6).ToArray();
				if (lDue.Length == 0)
					return;
				foreach (var kv in lDue)
				{
					s_PendingDestroy.Remove(kv);
					DestroyNow(kv.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsGone(obj))
				return;
			if (obj is GameObject go)
			{
				Transform[] lTree = go.m_Transform.SelfAndDescendants().ToArray();
				if (go.activeInHierarchy)
					foreach (Transform t in lTree)
						Deactivate(t.m_GameObject);
				foreach (Transform t in lTree)
				{
					foreach (Component c in t.m_GameObject.m_Components.ToArray())
						DestroyComponent(c);
					t.m_GameObject.m_Destroyed = true;
					t.m_Destroyed = true;
					s_GameObjects.Remove(t.m_GameObject);
				}
				go.m_Transform.m_Parent?.m_Children.Remove(go.m_Transform);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.m_GameObject?.m_Components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject so)
				{
					s_ScriptableObjects.Remove(so);
					if (FindMethod(so.GetType(), "OnDisable", 0) is MethodInfo m1)
						Invoke(m1, so, null);
					if (FindMethod(so.GetType(), "OnDestroy", 0) is MethodInfo m2)
						Invoke(m2, so, null);
				}
				obj.m_Destroyed = true;
				Resources.Forget(obj);
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Send(mb, Msg.OnDisable);
				mb.StopAllCoroutines();
				mb.CancelInvoke();
				if (mb.m_Awoken)
					Send(mb, Msg.OnDestroy);
				s_Behaviours.Remove(mb);
			}
			if (!(c is Transform))
				c.m_Destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner };
			c.m_Stack.Push(routine);
			s_Coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator lTop = c.m_Stack.Peek();
				bool lMoved;
				try
				{
					lMoved = lTop.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					c.Stop();
					return;
				}
				if (c.m_Done)
					return;
				if (!lMoved)
				{
					c.m_Stack.Pop();
					if (c.m_Stack.Count > 0)
						continue;
					c.Stop();
					Coroutine w = c.m_Waiter;
					if (w != null && !w.m_Done && w.m_Phase == c_PhaseNormal && w.m_YieldFrame < Time.s_FrameCount && !w.m_Owner.m_Destroyed && w.m_Owner.m_GameObject.activeInHierarchy)
						Advance(w);
					return;
				}
				if (Wait(c, lTop.Current))
					return;
			}
		}

		/// <summary>Sets what the coroutine waits for; false when it goes on at once (a nested IEnumerator).</summary>
		static bool Wait(Coroutine c, object y)
		{
			c.m_Phase = c_PhaseNormal;
			c.m_Ready = null;
			c.m_YieldFrame = Time.s_FrameCount;
			switch (y)
			{
				case WaitForSeconds w:
					double lEnd = Time.s_Time + w.m_Seconds - 1e-6;
					c.m_Ready = () => Time.s_Time >= lEnd;
					break;
				case WaitForEndOfFrame _:
					c.m_Phase = c_PhaseEndOfFrame;
					break;
				case WaitForFixedUpdate _:
					c.m_Phase = c_PhaseFixed;
					break;
				case Coroutine other:
					other.m_Waiter = c;
					c.m_Ready = () => other.m_Done;
					break;
				case AsyncOperation op:
					c.m_Ready = () => op.isDone;
					break;
				case CustomYieldInstruction cy:
					c.m_Ready = () => !cy.keepWaiting;
					break;
				case IEnumerator e:
					c.m_Stack.Push(e);
					return false;
			}
			return true;
		}

		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done || c.m_Phase != phase || (phase == c_PhaseNormal && c.m_YieldFrame >= Time.s_FrameCount))
					continue;
				if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy)
				{
					c.Stop();
					continue;
				}
				try
				{
					if (c.m_Ready != null && !c.m_Ready())
						continue;
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_Owner);
					c.Stop();
					continue;
				}
				Advance(c);
			}
		}

		// ---- finding ----

		/// <summary>Every object of the type: in the scene (active only unless includeAll), scriptable objects and, with includeAll, prefabs and loaded assets.</summary>
		internal static IEnumerable<Object> AllObjects(Type type, bool includeAll)
		{
			foreach (GameObject go in s_GameObjects.ToArray())
			{
				if (go.m_Destroyed || !(includeAll || go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
					foreach (Component c in go.m_Components.ToArray())
						if (type.IsInstanceOfType(c) && !c.m_Destroyed)
							yield return c;
			}
			foreach (ScriptableObject so in s_ScriptableObjects.ToArray())
				if (type.IsInstanceOfType(so) && !so.m_Destroyed)
					yield return so;
			if (includeAll)
				foreach (Object o in Resources.Loaded())
					if (type.IsInstanceOfType(o) && !(o is GameObject) && !(o is ScriptableObject))
						yield return o;
		}

		internal static Array ToArray(IEnumerable items, Type elementType)
		{
			var lList = new ArrayList();
			foreach (object o in items)
				lList.Add(o);
			return lList.ToArray(elementType);
		}

		internal static Component[] Components(IEnumerable<Component> items, Type type)
		{
			return (Component[])ToArray(items, typeof(Component).IsAssignableFrom(type) ? type : typeof(Component));
		}
	}
}
