using System.Collections.Generic;
using BriviRix;
using GameSparks.Core;

/// <summary>
/// How many of each virtual good the player owns, by short code, as the server's virtual good
/// changes report them.
/// </summary>
public class GSInventoryManager : SingletonMonoBehaviour<GSInventoryManager>
{
	private Dictionary<string, int> m_Items = new Dictionary<string, int>();

	public int CheckItem(GSStore.StoreItem lItem)
	{
		return lItem == null ? 0 : CheckItemCount(lItem.ShortCode);
	}

	public bool CheckItemOwned(string lShortCode)
	{
		return CheckItemCount(lShortCode) > 0;
	}

	/// <summary>
	/// Takes the "VirtualGoodsChanges" list of a server reply; replies without one change nothing.
	/// </summary>
	public void UpdateInventory(GSData lData)
	{
		List<GSData> lChanges = lData == null ? null : lData.GetGSDataList("VirtualGoodsChanges");
		if (lChanges != null)
		{
			for (int i = 0; i < lChanges.Count; i++)
			{
				Apply(new OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE(lChanges[i]), true);
			}
		}
	}

	/// <summary>
	/// With lOverwrite each count is set to the reported quantity, else the delta is added.
	/// </summary>
	public void UpdateInventory(OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE[] lChanges, bool lOverwrite)
	{
		if (lChanges != null)
		{
			for (int i = 0; i < lChanges.Length; i++)
			{
				Apply(lChanges[i], lOverwrite);
			}
		}
	}

	private void Apply(OP_GAME_END_CONFIRM_DATA.VIRTUAL_GOOD_CHANGE lChange, bool lOverwrite)
	{
		m_Items[lChange.ShortCode] = lOverwrite ? lChange.Quantity : CheckItemCount(lChange.ShortCode) + lChange.Delta;
	}

	private int CheckItemCount(string lShortCode)
	{
		int lCount;
		return lShortCode != null && m_Items.TryGetValue(lShortCode, out lCount) ? lCount : 0;
	}
}
