using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

/***
 * 
 * These are wrappers for distinct lists of items.
 * Think of items as RAM memory and item data stores as storage devices.
 * 
 * */
[JsonObject]
public class ItemDataStore<I> : IDataStore, IEnumerable<KeyValuePair<int, I> > where I: ItemData
{
    /// <summary>
    /// Marked JsonProperty so that the readonly field is written out, while reading goes through
    /// the JsonConstructor parameter "name".
    /// </summary>
    [JsonProperty]
    private readonly string m_Name;
    // [JsonProperty] To serialize/deserialize as a member
    [JsonProperty]
    private Dictionary<int, I> m_Items = new Dictionary<int, I>();

    /**
     * Constructors
     * */
    [JsonConstructor]
    public ItemDataStore(string name)
    {
        m_Name = name;
    }

    /**
     * Properties
     * */
    public int ItemCount => m_Items.Count;

    /**
     * Public Methods
     * */
    public I Retrieve(int lItemID)
    {
        // This throws for an unknown ID, so call Exists first when the ID may be absent.
        return m_Items[lItemID];
    }

    public bool Exists(int lItemID)
    {
        return m_Items.ContainsKey(lItemID);
    }

    /**
    * Enumerator
    * */

    public IEnumerator<KeyValuePair< int, I > > GetEnumerator()
    {
        return m_Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
