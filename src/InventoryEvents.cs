using System;

// Token: 0x02000182 RID: 386
public sealed class InventoryEvents
{
	// Token: 0x1700045E RID: 1118
	// (get) Token: 0x06000CB5 RID: 3253 RVA: 0x00058A78 File Offset: 0x00056C78
	public static InventoryEvents Instance
	{
		get
		{
			// The single instance is created once by the static readonly initializer, so every
			// subscriber and sender shares the same event set.
			return InventoryEvents.m_Instance;
		}
	}

	// Token: 0x1400002C RID: 44
	// (add) Token: 0x06000CB6 RID: 3254 RVA: 0x00058A80 File Offset: 0x00056C80
	// (remove) Token: 0x06000CB7 RID: 3255 RVA: 0x00058AB8 File Offset: 0x00056CB8
	public event Action<Consumable> OnApplyConsumable;

	// Token: 0x1400002D RID: 45
	// (add) Token: 0x06000CB8 RID: 3256 RVA: 0x00058AF0 File Offset: 0x00056CF0
	// (remove) Token: 0x06000CB9 RID: 3257 RVA: 0x00058B28 File Offset: 0x00056D28
	public event Action<Card> OnApplyInjury;

	// Token: 0x1400002E RID: 46
	// (add) Token: 0x06000CBA RID: 3258 RVA: 0x00058B60 File Offset: 0x00056D60
	// (remove) Token: 0x06000CBB RID: 3259 RVA: 0x00058B98 File Offset: 0x00056D98
	public event Action<object> OnAddItem;

	// Token: 0x1400002F RID: 47
	// (add) Token: 0x06000CBC RID: 3260 RVA: 0x00058BD0 File Offset: 0x00056DD0
	// (remove) Token: 0x06000CBD RID: 3261 RVA: 0x00058C08 File Offset: 0x00056E08
	public event Action<Card> OnChangeCardStatus;

	// Token: 0x14000030 RID: 48
	// (add) Token: 0x06000CBE RID: 3262 RVA: 0x00058C40 File Offset: 0x00056E40
	// (remove) Token: 0x06000CBF RID: 3263 RVA: 0x00058C78 File Offset: 0x00056E78
	public event Action OnTeamChanged;

	// Token: 0x14000031 RID: 49
	// (add) Token: 0x06000CC0 RID: 3264 RVA: 0x00058CB0 File Offset: 0x00056EB0
	// (remove) Token: 0x06000CC1 RID: 3265 RVA: 0x00058CE8 File Offset: 0x00056EE8
	public event Action<LootBox> OnLootboxUpdated;

	// Token: 0x14000032 RID: 50
	// (add) Token: 0x06000CC2 RID: 3266 RVA: 0x00058D20 File Offset: 0x00056F20
	// (remove) Token: 0x06000CC3 RID: 3267 RVA: 0x00058D58 File Offset: 0x00056F58
	public event Action OnCardOfferUpdated;

	// Token: 0x14000033 RID: 51
	// (add) Token: 0x06000CC4 RID: 3268 RVA: 0x00058D90 File Offset: 0x00056F90
	// (remove) Token: 0x06000CC5 RID: 3269 RVA: 0x00058DC8 File Offset: 0x00056FC8
	public event Action<Deck> OnNewDeck;

	// Token: 0x14000034 RID: 52
	// (add) Token: 0x06000CC6 RID: 3270 RVA: 0x00058E00 File Offset: 0x00057000
	// (remove) Token: 0x06000CC7 RID: 3271 RVA: 0x00058E38 File Offset: 0x00057038
	public event Action<ActiveTeamData> OnActiveClubChange;

	// Token: 0x14000035 RID: 53
	// (add) Token: 0x06000CC8 RID: 3272 RVA: 0x00058E70 File Offset: 0x00057070
	// (remove) Token: 0x06000CC9 RID: 3273 RVA: 0x00058EA8 File Offset: 0x000570A8
	public event Action<Card> OnNewCard;

	// Token: 0x14000036 RID: 54
	// (add) Token: 0x06000CCA RID: 3274 RVA: 0x00058EE0 File Offset: 0x000570E0
	// (remove) Token: 0x06000CCB RID: 3275 RVA: 0x00058F18 File Offset: 0x00057118
	public event Action<Card> OnNewCardSeen;

	// Token: 0x14000037 RID: 55
	// (add) Token: 0x06000CCC RID: 3276 RVA: 0x00058F50 File Offset: 0x00057150
	// (remove) Token: 0x06000CCD RID: 3277 RVA: 0x00058F88 File Offset: 0x00057188
	public event Action OnFtuxProgress;

	// Token: 0x14000038 RID: 56
	// (add) Token: 0x06000CCE RID: 3278 RVA: 0x00058FC0 File Offset: 0x000571C0
	// (remove) Token: 0x06000CCF RID: 3279 RVA: 0x00058FF8 File Offset: 0x000571F8
	public event Action OnFreePackDataUpdated;

	// Token: 0x14000039 RID: 57
	// (add) Token: 0x06000CD0 RID: 3280 RVA: 0x00059030 File Offset: 0x00057230
	// (remove) Token: 0x06000CD1 RID: 3281 RVA: 0x00059068 File Offset: 0x00057268
	public event Action<string> OnFormationChanged;

	// Token: 0x1400003A RID: 58
	// (add) Token: 0x06000CD2 RID: 3282 RVA: 0x000590A0 File Offset: 0x000572A0
	// (remove) Token: 0x06000CD3 RID: 3283 RVA: 0x000590D8 File Offset: 0x000572D8
	public event Action OnMiscPlayerDataChanged;

	// Token: 0x1400003B RID: 59
	// (add) Token: 0x06000CD4 RID: 3284 RVA: 0x00059110 File Offset: 0x00057310
	// (remove) Token: 0x06000CD5 RID: 3285 RVA: 0x00059148 File Offset: 0x00057348
	public event Action OnMiscPlayerInventoryChanged;

	// Token: 0x1400003C RID: 60
	// (add) Token: 0x06000CD6 RID: 3286 RVA: 0x00059180 File Offset: 0x00057380
	// (remove) Token: 0x06000CD7 RID: 3287 RVA: 0x000591B8 File Offset: 0x000573B8
	public event Action OnPlayerDataPremiumInventoryChange;

	// Token: 0x1400003D RID: 61
	// (add) Token: 0x06000CD8 RID: 3288 RVA: 0x000591F0 File Offset: 0x000573F0
	// (remove) Token: 0x06000CD9 RID: 3289 RVA: 0x00059228 File Offset: 0x00057428
	public event Action OnPlayerDataPremiumCardOfferUpdated;

	// Token: 0x06000CDA RID: 3290 RVA: 0x0005925E File Offset: 0x0005745E
	private InventoryEvents()
	{
	}

	// Token: 0x06000CDB RID: 3291 RVA: 0x00059268 File Offset: 0x00057468
	public void SendEvent(InventoryEvents.eType lEventType, object lData = null)
	{
		// Each case copies the event into a local first, so a handler unsubscribing between the
		// null check and the call cannot cause a null invocation.
		switch (lEventType)
		{
		// Typed cases cast lData directly, so passing a payload of the wrong type throws
		// InvalidCastException rather than being skipped.
		case InventoryEvents.eType.ON_APPLY_CONSUMABLE:
		{
			Action<Consumable> onApplyConsumable = this.OnApplyConsumable;
			// A null payload is dropped silently and no handler runs, even when subscribers exist.
			if (onApplyConsumable != null && lData != null)
			{
				onApplyConsumable((Consumable)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_APPLY_INJURY:
		{
			Action<Card> onApplyInjury = this.OnApplyInjury;
			if (onApplyInjury != null && lData != null)
			{
				onApplyInjury((Card)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_ADD_ITEM:
		{
			// The payload is forwarded uncast, so handlers receive whatever item type the sender
			// passed and must check it themselves.
			Action<object> onAddItem = this.OnAddItem;
			if (onAddItem != null && lData != null)
			{
				onAddItem(lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_CHANGE_CARD_STATUS:
		{
			Action<Card> onChangeCardStatus = this.OnChangeCardStatus;
			if (onChangeCardStatus != null && lData != null)
			{
				onChangeCardStatus((Card)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_TEAM_CHANGED:
		{
			Action onTeamChanged = this.OnTeamChanged;
			if (onTeamChanged != null)
			{
				onTeamChanged();
			}
			break;
		}
		case InventoryEvents.eType.ON_LOOTBOX_UPDATED:
		{
			Action<LootBox> onLootboxUpdated = this.OnLootboxUpdated;
			// Unlike most payload events, this one fires even when lData is null or not a LootBox,
			// because "as" yields null instead of throwing. Handlers must accept a null loot box.
			if (onLootboxUpdated != null)
			{
				onLootboxUpdated(lData as LootBox);
			}
			break;
		}
		case InventoryEvents.eType.ON_CARD_OFFER_UPDATED:
		{
			// Parameterless events ignore lData entirely, so any payload given here is discarded.
			Action onCardOfferUpdated = this.OnCardOfferUpdated;
			if (onCardOfferUpdated != null)
			{
				onCardOfferUpdated();
			}
			break;
		}
		case InventoryEvents.eType.ON_NEW_DECK:
		{
			Action<Deck> onNewDeck = this.OnNewDeck;
			if (onNewDeck != null && lData != null)
			{
				onNewDeck((Deck)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_ACTIVE_CLUB_CHANGE:
		{
			Action<ActiveTeamData> onActiveClubChange = this.OnActiveClubChange;
			if (onActiveClubChange != null && lData != null)
			{
				onActiveClubChange((ActiveTeamData)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_NEW_CARD:
		{
			Action<Card> onNewCard = this.OnNewCard;
			if (onNewCard != null && lData != null)
			{
				onNewCard((Card)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_NEW_CARD_SEEN:
		{
			Action<Card> onNewCardSeen = this.OnNewCardSeen;
			if (onNewCardSeen != null && lData != null)
			{
				onNewCardSeen((Card)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_FTUX_PROGRESS:
		{
			Action onFtuxProgress = this.OnFtuxProgress;
			if (onFtuxProgress != null)
			{
				onFtuxProgress();
			}
			break;
		}
		case InventoryEvents.eType.ON_FORMATION_CHANGED:
		{
			Action<string> onFormationChanged = this.OnFormationChanged;
			if (onFormationChanged != null && lData != null)
			{
				onFormationChanged((string)lData);
			}
			break;
		}
		case InventoryEvents.eType.ON_FREE_PACK_DATA_UPDATED:
		{
			Action onFreePackDataUpdated = this.OnFreePackDataUpdated;
			if (onFreePackDataUpdated != null)
			{
				onFreePackDataUpdated();
			}
			break;
		}
		case InventoryEvents.eType.ON_PLAYER_NAME_CHANGE:
			break;
		case InventoryEvents.eType.ON_MISC_PLAYER_DATA_CHANGE:
		{
			Action onMiscPlayerDataChanged = this.OnMiscPlayerDataChanged;
			if (onMiscPlayerDataChanged != null)
			{
				onMiscPlayerDataChanged();
			}
			break;
		}
		case InventoryEvents.eType.ON_MISC_PLAYER_INVENTORY_DATA_CHANGE:
		{
			Action onMiscPlayerInventoryChanged = this.OnMiscPlayerInventoryChanged;
			if (onMiscPlayerInventoryChanged != null)
			{
				onMiscPlayerInventoryChanged();
			}
			break;
		}
		case InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_INVENTORY_CHANGE:
		{
			Action onPlayerDataPremiumInventoryChange = this.OnPlayerDataPremiumInventoryChange;
			if (onPlayerDataPremiumInventoryChange != null)
			{
				onPlayerDataPremiumInventoryChange();
			}
			break;
		}
		case InventoryEvents.eType.ON_PLAYER_DATA_PREMIUM_CARD_OFFER_UPDATED:
		{
			Action onPlayerDataPremiumCardOfferUpdated = this.OnPlayerDataPremiumCardOfferUpdated;
			if (onPlayerDataPremiumCardOfferUpdated != null)
			{
				onPlayerDataPremiumCardOfferUpdated();
			}
			break;
		}
		// Enum values with no matching case, including values cast from out-of-range integers,
		// return without raising anything.
		default:
			return;
		}
	}

	// Token: 0x04000AFB RID: 2811
	private static readonly InventoryEvents m_Instance = new InventoryEvents();

	// Token: 0x02000183 RID: 387
	public enum eType
	{
		// Token: 0x04000B04 RID: 2820
		ON_APPLY_CONSUMABLE,
		// Token: 0x04000B05 RID: 2821
		ON_APPLY_INJURY,
		// Token: 0x04000B06 RID: 2822
		ON_ADD_ITEM,
		// Token: 0x04000B07 RID: 2823
		ON_CHANGE_CARD_STATUS,
		// Token: 0x04000B08 RID: 2824
		ON_TEAM_CHANGED,
		// Token: 0x04000B09 RID: 2825
		ON_LOOTBOX_UPDATED,
		// Token: 0x04000B0A RID: 2826
		ON_CARD_OFFER_UPDATED,
		// Token: 0x04000B0B RID: 2827
		ON_NEW_DECK,
		// Token: 0x04000B0C RID: 2828
		ON_ACTIVE_CLUB_CHANGE,
		// Token: 0x04000B0D RID: 2829
		ON_NEW_CARD,
		// Token: 0x04000B0E RID: 2830
		ON_NEW_CARD_SEEN,
		// Token: 0x04000B0F RID: 2831
		ON_FTUX_PROGRESS,
		// Token: 0x04000B10 RID: 2832
		ON_FORMATION_CHANGED,
		// Token: 0x04000B11 RID: 2833
		ON_FREE_PACK_DATA_UPDATED,
		// Token: 0x04000B12 RID: 2834
		ON_PLAYER_NAME_CHANGE,
		// Token: 0x04000B13 RID: 2835
		ON_MISC_PLAYER_DATA_CHANGE,
		// Token: 0x04000B14 RID: 2836
		ON_MISC_PLAYER_INVENTORY_DATA_CHANGE,
		// Token: 0x04000B15 RID: 2837
		ON_PLAYER_DATA_PREMIUM_INVENTORY_CHANGE,
		// Token: 0x04000B16 RID: 2838
		ON_PLAYER_DATA_PREMIUM_CARD_OFFER_UPDATED
	}
}
