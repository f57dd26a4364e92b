// Stand-in for TheNextFlow Mobile Native Popups: a native alert dialog, logged; the player presses its one button at once.
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
	public static class MobileNativePopups
	{
		public static void OpenAlertDialog(string title, string message, string cancel, Action onCancel)
		{
			Debug.Log("[MobileNativePopups] " + title + ": " + message + " [" + cancel + "]");
			if (onCancel != null)
			{
				onCancel();
			}
		}
	}
}
