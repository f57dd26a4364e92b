/// <summary>
/// Provide a bridge between the ConsumableType, and the
///Container which will hold the consumable
/// </summary>
[System.Serializable]
public class ConsumableDictionary : SerializableDictionary<int, ConsumableList>
{

}
