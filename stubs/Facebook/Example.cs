// Stand-in for the Facebook SDK for Unity (Facebook.Unity.Example, .Canvas, FacebookMiniJSON): the base of the SDK's
// example menus the tree holds (AccessTokenMenu, AppLinks), and the namespaces the game only names in usings.
using UnityEngine;

namespace Facebook.Unity
{
	public static class Constants
	{
		/// <summary>The game is built for Android.</summary>
		public static bool IsMobile { get { return true; } }
	}
}

namespace Facebook.Unity.Example
{
	/// <summary>An example menu: draws its buttons each OnGUI (headless: no button is ever pressed) and logs results.</summary>
	public abstract class MenuBase : MonoBehaviour
	{
		protected string LastResponse { get; private set; }

		protected abstract void GetGui();

		protected bool Button(string label)
		{
			return false;
		}

		protected void HandleResult(IResult result)
		{
			LastResponse = result == null ? "Null Response" : !string.IsNullOrEmpty(result.Error) ? "Error: " + result.Error : result.Cancelled ? "Cancelled" : result.RawResult;
			Debug.Log("[FB example] " + LastResponse);
		}

		private void OnGUI()
		{
			GetGui();
		}
	}
}

// A namespace exists in an assembly only with a type in it.
namespace Facebook.Unity.Canvas
{
	internal static class NamespaceHolder
	{
	}
}

namespace FacebookMiniJSON
{
	internal static class NamespaceHolder
	{
	}
}
