using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game debug console: functions and toggles that the game registers, application data
/// lines, and the log it mirrors to Debug.
/// </summary>
public class MoonBug
{
	public enum eBehaviors
	{
		Mobile_Player,
		Mobile_Developer,
	}

	public enum ApplicationDataType
	{
		DEVICE_INFORMATION = 1,
	}

	public enum ApplicationState
	{
		Closed,
		Open,
	}

	public enum EventChannel
	{
		Primary,
	}

	/// <summary>
	/// A registered entry: a function when m_Toggle is null, else a toggle.
	/// </summary>
	public class Entry
	{
		public int m_Id;
		public string m_Name;
		public Action m_Function;
		public Action<bool> m_Toggle;
		public bool m_Value;
	}

	private static List<Entry> s_Entries = new List<Entry>();
	private static Dictionary<string, string> s_ApplicationData = new Dictionary<string, string>();
	private static Dictionary<EventChannel, string> s_CustomText = new Dictionary<EventChannel, string>();

	public static eBehaviors CurrentBehavior { get; private set; }

	/// <summary>
	/// Adds a function entry when lId is -1 (or unknown), else updates entry lId; returns its id.
	/// </summary>
	public static int AddFunction(int lId, string lName, Action lFunction)
	{
		Entry lEntry = _GetOrAdd(lId);
		lEntry.m_Name = lName;
		lEntry.m_Function = lFunction;
		return lEntry.m_Id;
	}

	public static int AddToggle(int lId, string lName, bool lValue, Action<bool> lToggle)
	{
		Entry lEntry = _GetOrAdd(lId);
		lEntry.m_Name = lName;
		lEntry.m_Value = lValue;
		lEntry.m_Toggle = lToggle;
		return lEntry.m_Id;
	}

	/// <summary>
	/// Runs the first entry whose name starts with lName, as a tap in the console does: a function
	/// is called, a toggle flips and reports its new value. Returns false when there is none.
	/// </summary>
	public static bool Run(string lName)
	{
		Entry lEntry = s_Entries.Find(e => e.m_Name != null && e.m_Name.StartsWith(lName));
		if (lEntry == null)
		{
			return false;
		}
		if (lEntry.m_Toggle != null)
		{
			lEntry.m_Value = !lEntry.m_Value;
			lEntry.m_Toggle(lEntry.m_Value);
		}
		else if (lEntry.m_Function != null)
		{
			lEntry.m_Function();
		}
		return true;
	}

	public static void ApplicationData(int lType, string lData)
	{
		s_ApplicationData[lType.ToString()] = lData;
	}

	public static void ApplicationData(ApplicationState lState, string lData)
	{
		s_ApplicationData[lState.ToString()] = lData;
	}

	public static void State(eBehaviors lBehavior)
	{
		CurrentBehavior = lBehavior;
	}

	public static void CustomText(EventChannel lChannel, string lText)
	{
		s_CustomText[lChannel] = lText;
	}

	public static void Log(string lMessage, bool lShowInConsole = true)
	{
		Debug.Log("[MoonBug] " + lMessage);
	}

	public static void LogError(string lMessage, bool lShowInConsole = true)
	{
		Debug.LogError("[MoonBug] " + lMessage);
	}

	private static Entry _GetOrAdd(int lId)
	{
		Entry lEntry = s_Entries.Find(e => e.m_Id == lId);
		if (lEntry == null)
		{
			lEntry = new Entry();
			lEntry.m_Id = s_Entries.Count == 0 ? 0 : s_Entries[s_Entries.Count - 1].m_Id + 1;
			s_Entries.Add(lEntry);
		}
		return lEntry;
	}
}

/// <summary>
/// Transform helpers shared by the game and the debug console.
/// </summary>
public static class Generic
{
	/// <summary>
	/// Parents lChild under lParent and resets its local position, rotation and scale.
	/// </summary>
	public static void ObjectAttach(this Transform lChild, Transform lParent)
	{
		lChild.SetParent(lParent, false);
		ObjectLocalReset(lChild);
	}

	public static void ObjectLocalReset(Transform lTransform)
	{
		lTransform.localPosition = Vector3.zero;
		lTransform.localRotation = Quaternion.identity;
		lTransform.localScale = Vector3.one;
	}

	public static void DestroyChildren(GameObject lObject)
	{
		DestroyChildren(lObject.transform);
	}

	public static void DestroyChildren(Transform lTransform)
	{
		for (int i = lTransform.childCount - 1; i >= 0; --i)
		{
			GameObject lChild = lTransform.GetChild(i).gameObject;
			lChild.transform.SetParent(null, true);
			UnityEngine.Object.Destroy(lChild);
		}
	}

	/// <summary>
	/// Sets the layer of lObject and of everything under it.
	/// </summary>
	public static void ForceLayer(GameObject lObject, int lLayer)
	{
		lObject.layer = lLayer;
		foreach (Transform lChild in lObject.transform)
		{
			ForceLayer(lChild.gameObject, lLayer);
		}
	}
}
