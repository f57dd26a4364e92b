using System;

// Token: 0x020001DA RID: 474
public static class CardPackDefines
{
	// Token: 0x06000DD3 RID: 3539 RVA: 0x0005E838 File Offset: 0x0005CA38
	public static int IndexOfPackType(string lPackTypeName)
	{
		// The returned index follows this array's order, so reordering or inserting names changes
		// every index already stored or compared.
		for (int i = 0; i < CardPackDefines.CARD_PACK_TYPE_NAMES.Length; i++)
		{
			// Matching ignores case and culture, so "gold" and "GOLD" both return 2. A null
			// argument never matches and returns -1.
			if (CardPackDefines.CARD_PACK_TYPE_NAMES[i].Equals(lPackTypeName, StringComparison.OrdinalIgnoreCase))
			{
				return i;
			}
		}
		return -1;
	}

	// Token: 0x040010DC RID: 4316
	public static readonly string[] COLOUR_NAMES = new string[]
	{
		"Bronze",
		"Silver",
		"Gold"
	};

	// Token: 0x040010DD RID: 4317
	public static readonly string[] CARD_PACK_TYPE_NAMES = new string[]
	{
		"Bronze",
		"Silver",
		"Gold",
		"Champion",
		"KingOne",
		"KingTwo",
		"KingThree",
		"StarterPack",
		"UpgradePack"
	};
}
