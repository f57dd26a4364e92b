using Newtonsoft.Json;

// Token: 0x020001EC RID: 492
[JsonObject]
public abstract class ItemData
{
	// Token: 0x06000E2D RID: 3629 RVA: 0x0005EDCA File Offset: 0x0005CFCA
	[JsonConstructor]
	protected ItemData(int id)
	{
		this.m_ID = id;
	}

	// Token: 0x17000509 RID: 1289
	// (get) Token: 0x06000E2E RID: 3630 RVA: 0x0005EDD9 File Offset: 0x0005CFD9
	public int ID
	{
		get
		{
			return this.m_ID;
		}
	}

	// Token: 0x06000E2F RID: 3631 RVA: 0x0005EDE1 File Offset: 0x0005CFE1
	public static bool IsValidID(int id)
	{
		// Only positive IDs are valid. Zero is neither valid nor null, because IsNullID needs a
		// value of -1 or less.
		return id > 0;
	}

	// Token: 0x06000E30 RID: 3632 RVA: 0x0005EDE7 File Offset: 0x0005CFE7
	public static bool IsNullID(int id)
	{
		// Any negative value at or below NULL_ID counts as null, not just -1 itself.
		return id <= ItemData.NULL_ID;
	}

	// Token: 0x040011C9 RID: 4553
	[JsonIgnore]
	public static readonly int NULL_ID = -1;

	// Token: 0x040011CA RID: 4554
	[JsonProperty]
	private readonly int m_ID;
}
