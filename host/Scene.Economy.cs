// What the main scene holds for the economy's screens (packs, store, adverts, team) beyond the general wiring:
// the card and loot tiles as prefabs (a card's stamina bar colours itself), the pack opening screen's and the pack
// slots' named tween groups, the team panel's premium offer positions, the store panel's storefront groups, the
// advert tiles with the advert ids the server's config lists, and the formations both formation lists hold.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
	static partial void EconomyScreens(GameObject lRoot, GameObject lUI)
	{
		// The tiles: a player card, a consumable or currency, a pack in a match panel slot.
		Component lCard = Template("UIPlayerCardClean", lTile =>
		{
			Component lStamina = Own(lTile, "m_StaminaBar");
			lStamina.gameObject.AddComponent(Find("UIProgressColourizer"));
		});
		Component lConsumable = Template("UILootDisplayConsumable", null);
		Component lLoot = Template("UILootItem", lItem => Groups(Own(lItem, "m_TweenGroupController"), "Show", "Timer", "ShineAnimation"));

		Component lOpening = lUI.GetComponentInChildren(Find("PackOpeningScreen"), true);
		TweenGroups(lOpening, "CardReveal", "SummaryShift", "PackReveal", "PackBounce", "NoMoreItems", "Advert");
		Put(lOpening, "m_AdvertTweenGroup", 5);
		Put(lOpening, "m_AdvertId", "CoinBonus");
		Put(lOpening, "m_PlayerCardPrefab", lCard.gameObject);
		Put(lOpening, "m_ConsumableCardPrefab", lConsumable.gameObject);

		Component lContents = lUI.GetComponentInChildren(Find("PackContentsPopup"), true);
		Groups(lContents.gameObject.AddComponent(Find("TweenGroupController")));
		Put(lContents, "m_AdvertId", "PackTimer");

		Component lMatch = lUI.GetComponentInChildren(Find("SwipePanelMatch"), true);
		Put(lMatch, "m_LootSamplePrefab", lLoot.gameObject);
		Tile((GameObject)Field(lMatch.GetType(), "m_BonusPacks").GetValue(lMatch), "UIFreePackShield", "FreePackTimer");

		// The team panel: the card grids' templates, the premium offers' three positions and tiles.
		Component lTeam = lUI.GetComponentInChildren(Find("SwipePanelTeam"), true);
		foreach (string lGrid in new[] { "m_PlayerGrid", "m_TeamDisplay" })
		{
			Component lDisplay = Own(lTeam, lGrid);
			Put(lDisplay, "m_CardTemplate", lCard);
			// A scroll view scrolls its panel.
			Own(lDisplay, "m_ScrollView").gameObject.AddComponent(Find("UIPanel"));
		}
		// The line-up: its cards on the markers of the user's formation.
		Component lLineup = Own(lTeam, "m_TeamDisplay");
		Component lMarkers = lLineup.gameObject.AddComponent(Find("UIFormationDisplay"));
		Wire(lLineup.gameObject, lMarkers, 0);
		Put(lMarkers, "m_Markers", Enumerable.Range(0, 5).Select(i => Child(lLineup.gameObject, "Marker" + i).transform).ToArray());
		Put(lMarkers, "m_ActiveUserFormation", true);
		Put(lMarkers, "m_EmptyMarkerPrefab", Template("UIPlayerCardSlot", null));
		// A contract's tile shows no stamina.
		Component lContract = Template("UIPlayerCardClean", lTile => Put(lTile, "m_StaminaBar", null));
		Component lPremium = Own(lTeam, "m_PremiumPlayerGrid");
		Put(lPremium, "m_ItemTemplate", lContract.gameObject);
		Put(lPremium, "m_TeamLinkTemplate", lContract.gameObject);
		Put(lPremium, "m_PremiumPositions", Enumerable.Range(0, 3).Select(i => Child(lPremium.gameObject, "Position" + i).transform).ToArray());

		// The formations: the project's formation asset, in the global controller's list and the formations popup.
		Array lFormations = (Array)Field(Find("BriviRix.FormationController"), "m_Formations").GetValue(Resources.Load("FormationController", Find("BriviRix.FormationController")));
		IList lList = (IList)Activator.CreateInstance(Field(Find("FormationController"), "m_FormationList").FieldType);
		foreach (object lFormation in lFormations)
		{
			lList.Add(lFormation);
		}
		Put(lRoot.GetComponentInChildren(Find("FormationController"), true), "m_FormationList", lList);
		Component lPopup = lUI.GetComponentInChildren(Find("FormationsPopup"), true);
		Put(lPopup, "m_Formations", lFormations);
		Put(lPopup, "m_PitchPrefab", Template("FormationPreview", lPreview =>
		{
			TweenGroups(lPreview, "FormationUnlock");
			Array lPlayers = Array.CreateInstance(Find("FormationPlayer"), 5);
			for (int i = 0; i < lPlayers.Length; i++)
			{
				Component lPlayer = Child(lPreview.gameObject, "Player" + i).AddComponent(Find("FormationPlayer"));
				Wire(lPlayer.gameObject, lPlayer, 0);
				lPlayers.SetValue(lPlayer, i);
			}
			Put(lPreview, "m_FormationPlayers", lPlayers);
		}).gameObject);

		// The store: in its scroll view the free coins and free pack advert tiles, then its storefront groups.
		Component lStore = lUI.GetComponentInChildren(Find("SwipePanelStore"), true);
		GameObject lItems = Own(lStore, "m_ItemsScrollView").gameObject;
		Put(Tile(lItems, "UIFreeCurrencyShield", "FreeCoins"), "m_StorefrontId", "FreeCoins");
		Tile(lItems, "UIAdvertPackShield", "FreePack");
		Component lShield = Template("UIStoreShield", null);
		Component lPackCard = Template("UICardPackCard", null);
		Put(lUI.GetComponentInChildren(Find("AdditionalPurchasePopup"), true), "m_PackPrefab", lShield.gameObject);
		Groups(Inner(lUI.GetComponentInChildren(Find("PurchasePopup"), true)).AddComponent(Find("TweenGroupController")));
		// The day's offers of the player's own cards (new offers badge the store's tab).
		GameObject lOffers = Child(lItems, "PlayerCards");
		lOffers.AddComponent(Find("UIWidget"));
		Component lOfferGroup = lOffers.AddComponent(Find("UIPlayerCardStoreGroup"));
		Wire(lOffers, lOfferGroup, 0);
		Put(lOfferGroup, "m_ItemTemplate", Template("UIPlayerStoreCard", lTile => Own(lTile, "m_StaminaBar").gameObject.AddComponent(Find("UIProgressColourizer"))).gameObject);
		foreach (string lFront in new[] { "CardPacks", "SoftCurrency", "HardCurrency" })
		{
			GameObject lGroup = Child(lItems, lFront);
			lGroup.AddComponent(Find("UIWidget"));
			Component lFrontGroup = lGroup.AddComponent(Find(lFront == "CardPacks" ? "UICardPackStoreGroup" : "UICurrencyStoreGroup"));
			Wire(lGroup, lFrontGroup, 0);
			Put(lFrontGroup, "m_StoreFrontId", lFront);
			Put(lFrontGroup, "m_ItemTemplate", (lFront == "CardPacks" ? lPackCard : lShield).gameObject);
		}
	}

	/// <summary>A prefab holding a component of this type, its references wired within it, then set up further.</summary>
	static Component Template(string lType, Action<Component> lSetUp)
	{
		GameObject lPrefab = new GameObject(lType);
		lPrefab.SetActive(false);
		Component lComponent = lPrefab.AddComponent(Find(lType));
		Wire(lPrefab, lComponent, 0);
		Arrays(lComponent);
		if (lSetUp != null)
		{
			lSetUp(lComponent);
		}
		Engine.MakePrefab(lPrefab);
		return lComponent;
	}

	/// <summary>An advert tile of this type under the parent, offering this advert, its references wired.</summary>
	static Component Tile(GameObject lParent, string lType, string lAdvertId)
	{
		Component lTile = Child(lParent, lType).AddComponent(Find(lType));
		Wire(lTile.gameObject, lTile, 0);
		Arrays(lTile);
		Put(lTile, "m_AdvertId", lAdvertId);
		// The store lays out its scroll view's items by their widgets' heights.
		lTile.gameObject.AddComponent(Find("UIWidget"));
		return lTile;
	}

	/// <summary>Gives the component's serialized arrays that are still null an empty array, as a scene file holds them.</summary>
	static void Arrays(Component lComponent)
	{
		for (Type t = lComponent.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
		{
			foreach (System.Reflection.FieldInfo lInfo in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
			{
				if (lInfo.FieldType.IsArray && lInfo.GetValue(lComponent) == null && (lInfo.IsPublic || lInfo.IsDefined(typeof(SerializeField), true)))
				{
					lInfo.SetValue(lComponent, Array.CreateInstance(lInfo.FieldType.GetElementType(), 0));
				}
			}
		}
	}

	static void Put(Component lComponent, string lField, object lValue)
	{
		Field(lComponent.GetType(), lField).SetValue(lComponent, lValue);
	}
}
