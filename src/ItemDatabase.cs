/*
 * Holds named data stores in one dictionary keyed by store name, and lets callers fetch them by
 * name, filter them by item type, or list their names. The typed lookups test each store's runtime
 * type, so stores of other item types are skipped rather than cast. The name lookups index the
 * dictionary directly, so an unknown name throws KeyNotFoundException. Enumeration yields the name
 * and store pairs in dictionary order.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Newtonsoft.Json;

[JsonObject]
public class ItemDatabase : IEnumerable<KeyValuePair<string, IDataStore> >
{
    // [JsonProperty] To serialize/deserialize as a member
    [JsonProperty]
    private Dictionary<string, IDataStore> m_DataStores = new Dictionary<string, IDataStore>();


    /**
     * Properties
     * */
    public int DataStoreCount => m_DataStores.Count;

    /**
     * Public Methods
     * */
    public List<ItemDataStore<I>> RetrieveDataStoreList<I>() where I : ItemData
    {
        List<ItemDataStore<I>> itemDataStoreList = new List<ItemDataStore<I>>();

        foreach (KeyValuePair<string, IDataStore> dataStoreObj in m_DataStores)
        {
            if (dataStoreObj.Value is ItemDataStore<I>)
            {
                itemDataStoreList.Add((ItemDataStore<I>)dataStoreObj.Value);
            }
        }

        return itemDataStoreList;
    }

    public List<string> RetrieveDatastoreNamesList<I>() where I : ItemData
    {
        List<string> datastoreNamesList = new List<string>();

        foreach(KeyValuePair< string, IDataStore > dataStoreObj in m_DataStores)
        {
            if (dataStoreObj.Value is ItemDataStore<I>)
            {
                datastoreNamesList.Add(dataStoreObj.Key);
            }      
        }

        return datastoreNamesList;
    }

    public ItemDataStore<I> RetrieveDataStore<I>(string lStoreName) where I : ItemData
    {
        // Throws KeyNotFoundException for an unknown name and InvalidCastException if the named
        // store holds a different item type.
        return (ItemDataStore<I>)m_DataStores[lStoreName];
    }

    public IDataStore RetrieveDataStore(string lStoreName)
    {
        return m_DataStores[lStoreName];
    }

    public void RetrieveDataStoreNamesAsList(out List<string> lNamesList)
    {
        // The out list is always new, so it is empty when there are no stores, and it holds every
        // key whatever the item type.
        lNamesList = new List<string>();

        foreach(KeyValuePair<string, IDataStore> dataStoreObj in m_DataStores)
        {
            lNamesList.Add(dataStoreObj.Key);
        }
    }

    public IEnumerator<KeyValuePair<string, IDataStore> > GetEnumerator()
    {
        return m_DataStores.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
