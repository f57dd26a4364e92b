using UnityEngine;

/// <summary>
/// Base of the UI root singleton: panels under it found by name, and sprites set by name.
/// </summary>
public class UIBase<T> : SingletonMonoBehaviour<T> where T : UIBase<T>
{
	/// <summary>
	/// The first panel of that name under the root, inactive ones included; null if there is none.
	/// </summary>
	public UIPanel GetPanel(string lName)
	{
		foreach (UIPanel lPanel in GetComponentsInChildren<UIPanel>(true))
		{
			if (lPanel.name == lName)
			{
				return lPanel;
			}
		}
		return null;
	}

	/// <summary>
	/// False, leaving the sprite as it was, when the sprite's atlas has no sprite of that name.
	/// </summary>
	public bool SetSprite(UISprite lSprite, string lName)
	{
		if (lSprite == null || string.IsNullOrEmpty(lName))
		{
			return false;
		}

		if (lSprite.atlas != null && lSprite.atlas.GetSprite(lName) == null)
		{
			Debug.LogWarning("[UI] Sprite not found in atlas: " + lName);
			return false;
		}

		lSprite.spriteName = lName;
		return true;
	}
}
