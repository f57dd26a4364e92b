using Newtonsoft.Json;

// Token: 0x020001E6 RID: 486
public class DataDrivenBoosterPack : BoosterPack
{
	// Token: 0x06000E14 RID: 3604 RVA: 0x0005EBB6 File Offset: 0x0005CDB6
	public DataDrivenBoosterPack(int lDatabaseId)
	{
		// The caller supplies the database ID directly, with no league lookup.
		base.SetupFromDatabase(lDatabaseId);
	}
}
