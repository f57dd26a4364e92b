// Stand-in for TheNextFlow Mobile Native Popups: a native alert dialog. The host or a test decides how it is answered
// (Answer: title, message, buttons -> index of the button pressed, or -1 to leave it open); by default the first button.
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
	public static class MobileNativePopups
	{
		/// <summary>Host/test hook choosing the button pressed; null presses the first button.</summary>
		public static Func<string, string, string[], int> Answer;

		public static void OpenAlertDialog(string title, string message, string cancel, Action onCancel)
		{
			Debug.Log("[MobileNativePopups] " + title + ": " + message + " [" + cancel + "]");
			Deliver(() =>
			{
				int lPressed = Answer == null ? 0 : Answer(title, message, new[] { cancel });
				if (lPressed == 0 && onCancel != null)
				{
					onCancel();
				}
			});
		}

		/// <summary>The player answers after the call returns where the engine allows.</summary>
		private static void Deliver(Action lAction)
		{
			lAction();
		}
	}
}
