// The match's part of the main scene: the lobby's matchmaking group and version; the menu's camera
// behaviour (the one the front end uses); the NGUI camera, orthographic; the HUD's pre-match lineup beside its window
// (it shows during the intro, while the window is hidden) and hidden until the intro shows it; the taunt controller and
// its tweens beside the window too (it hooks the match's taunts when the first match begins), its panel under the
// window with four emoji buttons, the text taunts the localisation names and the two bubbles; the promotion popup's
// stadium icons.
using System.Linq;
using BriviRix;
using UnityEngine;

public static partial class Scene
{
	static partial void MatchScreens(GameObject lRoot, GameObject lUI)
	{
		Set(lRoot, "BriviRix.Multiplayer.LobbyManager", "m_MatchmakingGroupName", "Ranked");
		Set(lRoot, "BriviRix.Multiplayer.LobbyManager", "m_MatchmakingVersion", 1);

		GameObject lMenuCamera = Child(lRoot.GetComponentInChildren<CameraController>(true).gameObject, "MenuCamera");
		lMenuCamera.transform.localPosition = new Vector3(0f, 20f, 0f);
		lMenuCamera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
		CameraBehaviour_Menu lMenu = lMenuCamera.AddComponent<CameraBehaviour_Menu>();
		Put(lMenu, "m_ResolutionHeight", 360);
		Wire(lRoot, lMenu, 0);

		Camera lUICamera = lUI.GetComponent<UI>().UICameraRef;
		lUICamera.orthographic = true;
		lUICamera.orthographicSize = 1f;

		GameHUDController lHUD = lUI.GetComponentInChildren<GameHUDController>(true);
		GameObject lPreMatch = (GameObject)Field(typeof(GameHUDController), "m_PreMatchUI").GetValue(lHUD);
		lPreMatch.transform.SetParent(lHUD.transform, false);
		lPreMatch.SetActive(false);

		TauntController lTaunts = (TauntController)Field(typeof(GameHUDController), "m_TauntController").GetValue(lHUD);
		Component lTweens = Own(lTaunts, "m_TweenController");
		GameObject lPanel = Child(Inner(lHUD), "Taunts");
		foreach (Transform lPart in lTaunts.transform.Cast<Transform>().Where(t => t != lTweens.transform).ToList())
		{
			lPart.SetParent(lPanel.transform, false);
		}
		lTaunts.transform.SetParent(lHUD.transform, false);
		GameObject lSelection = (GameObject)Field(typeof(TauntController), "m_TauntSelectionWindow").GetValue(lTaunts);
		string[] lTexts = { "Taunt_a", "Taunt_b", "Taunt_c", "Taunt_d", "Taunt_e", "Taunt_f", "Taunt_g", "Taunt_h" };
		Put(lTaunts, "m_EmojiTaunts", Enumerable.Range(0, 4).Select(i => Button(lSelection, "Emoji" + i)).ToArray());
		Put(lTaunts, "m_TextTaunts", lTexts.Select(lText => Button(lSelection, lText)).ToArray());
		Put(lTaunts, "m_TextTauntEnums", lTexts);
		// The controller's tween groups by the indices it plays: 34 taunts switched off, 35 the selection drawer.
		Group(lTweens, "TauntsOff", 34, "TauntSelection", 35);
		foreach (string lBubble in new[] { "m_PlayerTaunt", "m_OpponentTaunt" })
		{
			UITaunt lTaunt = (UITaunt)Field(typeof(TauntController), lBubble).GetValue(lTaunts);
			Put(lTaunt, "m_Emojis", Enumerable.Range(0, 4).Select(i => Child(lTaunt.gameObject, "Emoji" + i)).ToArray());
			TweenGroups(lTaunt, "Intro");
			lTaunt.gameObject.SetActive(false);
		}

		Set(lUI, "PromotionFullScreenPopup", "m_StadiumIconNames", Enumerable.Range(1, 7).Select(i => "Stadium" + i).ToArray());
	}

	/// <summary>A button (with the collider a touch needs) under the parent.</summary>
	static GameObject Button(GameObject lParent, string lName)
	{
		GameObject lButton = Child(lParent, lName);
		lButton.AddComponent<BoxCollider>();
		lButton.AddComponent<UIButton>();
		return lButton;
	}
}
