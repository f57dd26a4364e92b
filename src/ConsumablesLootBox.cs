/*
 * Builds a non-repeating loot box holding every consumable of the given level except contracts,
 * each with weight 1, so rolls are uniform and draw at most lMaxRolls distinct consumables.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[System.Serializable]
[JsonObject]
public class ConsumablesLootBox : NonRepeatingLootBox {
    [JsonConstructor]
    public ConsumablesLootBox(ConsumableData.eLevel lConsumableLevel, int lMaxRolls, int lHoursToUnlock = 0) : base(lMaxRolls, lHoursToUnlock) {
        ItemDataStore<ConsumableData> wConsumablesDataStore = BigDataController.RetrieveDataStore<ConsumableData>(ItemDatabaseDefines.CONSUMABLES_DATA_STORE_NAME);

        foreach(KeyValuePair<int, ConsumableData> wPair in wConsumablesDataStore) {
            ConsumableData wData = wPair.Value;
            if(wData.Level == lConsumableLevel && wData.Type != ConsumableData.eType.CONTRACT) {
                AddItem(wData, 1);
            }
        }
    }
}
