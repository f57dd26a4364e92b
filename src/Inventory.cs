/*
 * Generic base for inventories of items T built from item data D plus extra data X, which carries
 * a duplicate count that starts at 1.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public abstract class InventoryItemExtraData
{
    public int duplicateCount = 1;
}

[Serializable]
[JsonObject]
public abstract class Inventory<T, D, X>
    where T : class
    where D : ItemData
    where X : InventoryItemExtraData
{
    public abstract T AddItem(D lData, X lExtraData);
    public abstract T RetrieveItem(D lData, X lExtraData);
    public abstract void Reset();
}
