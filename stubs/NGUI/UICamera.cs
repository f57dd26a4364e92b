// Stand-in for NGUI (UI library): UICamera, NGUI's input dispatcher (hovered/selected object, control scheme, the
// global event delegates), NGUITools and NGUIMath. No pointer is read; the host or a test clicks a button through
// the stand-in's own addition UICamera.SimulateClick.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public delegate void VoidDelegate(GameObject go);

	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static VoidDelegate onClick;
	public static VoidDelegate onDragStart;

	/// <summary>True while an input field is selected.</summary>
	public static bool inputHasFocus { get { return selectedObject != null && selectedObject.GetComponent<UIInput>() != null; } }

	/// <summary>
	/// Stand-in addition: clicks the object as a tap would. With the object hovered, sends OnPress(true),
	/// OnPress(false) and OnClick to its components (a UIButton runs its onClick delegates) and calls
	/// UICamera.onClick. False, and nothing sent, if the object is inactive or its button is disabled.
	/// </summary>
	public static bool SimulateClick(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		UIButtonColor lButton = go.GetComponent<UIButtonColor>();
		if (lButton != null && !lButton.isEnabled)
			return false;
		GameObject lPrevious = hoveredObject;
		hoveredObject = go;
		try
		{
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (onClick != null)
				onClick(go);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			hoveredObject = lPrevious;
		}
		return true;
	}
}

public static class NGUITools
{
	/// <summary>An instance of the prefab under the parent, at its origin with unit scale, on the parent's layer (or the given one).</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab, int layer = -1)
	{
		GameObject go = parent != null ? Object.Instantiate(prefab, parent.transform) : Object.Instantiate(prefab);
		go.name = prefab.name;
		Transform t = go.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		if (layer != -1)
			go.layer = layer;
		else if (parent != null)
			go.layer = parent.layer;
		return go;
	}

	/// <summary>Tells every widget and panel on the object and below that its parent changed.</summary>
	public static void MarkParentAsChanged(GameObject go)
	{
		foreach (UIRect lRect in go.GetComponentsInChildren<UIRect>(true))
			lRect.ParentHasChanged();
	}

	/// <summary>The topmost object of the hierarchy the object is in.</summary>
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject;
	}

	/// <summary>Detaches and destroys every child.</summary>
	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Transform lChild = t.GetChild(0);
			lChild.SetParent(null);
			Object.Destroy(lChild.gameObject);
		}
	}
}

public static class NGUIMath
{
	/// <summary>Places trans (keeping its local z) over the point worldPos as seen by worldCam, in the UI seen by myCam.</summary>
	public static void OverlayPosition(Transform trans, Vector3 worldPos, Camera worldCam, Camera myCam)
	{
		if (trans == null || worldCam == null || myCam == null)
			return;
		Vector3 lView = worldCam.WorldToViewportPoint(worldPos);
		Vector3 lWorld = myCam.ViewportToWorldPoint(new Vector3(lView.x, lView.y, 0f));
		Transform lParent = trans.parent;
		Vector3 lLocal = lParent != null ? lParent.InverseTransformPoint(lWorld) : lWorld;
		lLocal.z = trans.localPosition.z;
		trans.localPosition = lLocal;
	}
}
