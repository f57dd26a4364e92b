/*
 * Indexes a fixed set of store fronts for lookup by front id, front name, item id and
 * front-plus-item name, optionally encrypting each front first. The constructor copies the array
 * and builds every map in one pass, throwing DuplicateStoreEntryException on a repeated front id,
 * front name or item id. Null fronts and items are logged and skipped.
 */
using System;
using System.Collections.Generic;
using EvneDor.Store.Core;
using UnityEngine;

namespace BrivaRo.Store
{
	/// <summary>
	/// Stores a weakly typed collection of StoreFronts.
	/// Builds maps for easy lookup of decrypted data.
	/// Optionally Encrypts store data on registration.
	/// Items with duplicate fields such as ItemId or names will cause an exception to be thrown.
	/// <see href="BrivaRo.Store.DuplicateStoreEntryException"/>
	/// </summary>
	public class StoreFrontCollection
	{
		private StoreFront[] m_StoreFronts;
		private Dictionary<int, StoreItem> m_ItemIdMap;
		private Dictionary<int, StoreFront> m_FrontIdMap;
		private Dictionary<string, StoreFront> m_FrontNameMap;
		private Dictionary<StoreItem, StoreFront> m_ItemFrontMap;
		/// <summary>
		/// Maps each item id to the front that contains it, backing GetStoreFrontByItem.
		/// </summary>
		private Dictionary<int, StoreFront> m_ItemIdFrontMap;

		public StoreFrontCollection(StoreFront[] lStoreFronts, bool lEncryptStoreData)
		{
			if(lEncryptStoreData)
			{
				// Encryption runs on the caller's front objects before copying; Array.Copy copies
				// only references, so the caller and this collection share the same encrypted
				// objects.
				Encrypt(lStoreFronts);
			}

			m_StoreFronts = new StoreFront[lStoreFronts.Length];
			Array.Copy(lStoreFronts, m_StoreFronts, lStoreFronts.Length);
			BuildDictionaries();
		}

		public IList<StoreFront> StoreFronts
		{
			get
			{
				return m_StoreFronts;
			}
		}

		private void Encrypt(StoreFront[] lStoreFronts)
		{
			for(int i = 0; i < lStoreFronts.Length; i++)
			{
				StoreFront frontToPatch = lStoreFronts[i];
				frontToPatch.Encrypt();
			}
		}

		private void BuildDictionaries()
		{
			m_ItemIdMap = new Dictionary<int, StoreItem>();
			m_FrontIdMap = new Dictionary<int, StoreFront>();
			m_FrontNameMap = new Dictionary<string,StoreFront>();
			m_ItemFrontMap = new Dictionary<StoreItem, StoreFront>();
			m_ItemIdFrontMap = new Dictionary<int, StoreFront>();

			for(int i = 0; i < m_StoreFronts.Length; i++)
			{
				StoreFront front = m_StoreFronts[i];

				if(front == null)
				{
					Debug.LogError ("[StoreFrontCollection] Ignoring Null StoreFront");
					continue;
				}

				// Checks run before any Add, so the exception names the first repeat; for example,
				// two fronts both with id 3 throw on the second one.
				if(m_FrontIdMap.ContainsKey(front.StoreFrontId))
				{
					throw new DuplicateStoreEntryException("Duplicate StoreFront Id: "+front.StoreFrontId);
				}

				if(m_FrontNameMap.ContainsKey(front.Name))
				{
					throw new DuplicateStoreEntryException("Duplicate StoreFront Name: "+front.Name);
				}

				m_FrontIdMap.Add( front.StoreFrontId, front );
				m_FrontNameMap.Add( front.Name, front );

				for(int j = 0; j < front.Items.Length; j++)
				{
					StoreItem item = front.Items[j];
					if(item == null)
					{
						Debug.LogError ("[StoreFrontCollection] Ignoring Null StoreItem in StoreFront: "+front.Name);
						continue;
					}

					// Item ids must be unique across all fronts, not just within one; item names
					// are never checked.
					if(m_ItemIdMap.ContainsKey(item.ItemId))
					{
						throw new DuplicateStoreEntryException("Duplicate StoreItem Id: "+item.ItemId);
					}

					m_ItemIdMap.Add( item.ItemId, item );
					m_ItemFrontMap.Add( item, front );
					m_ItemIdFrontMap.Add( item.ItemId, front );
				}
			}
		}

		public StoreItem GetStoreItem(int lItemId)
		{
			StoreItem item;
			m_ItemIdMap.TryGetValue(lItemId, out item);
			return item;
		}

		public StoreItem GetStoreItem(string lStoreFrontName, string lStoreItemName)
		{
			StoreFront front;
			// A null front name makes the dictionary lookup throw ArgumentNullException rather
			// than return null.
			if(!m_FrontNameMap.TryGetValue(lStoreFrontName, out front))
			{
				return null;
			}

			// A linear scan over the front's items returns the first name match, since item names
			// are not indexed.
			for(int i = 0; i < front.Items.Length; i++)
			{
				if(front.Items[i].Name == lStoreItemName)
				{
					return front.Items[i];
				}
			}

			return null;
		}

		public StoreFront GetStoreFront(int lStoreFrontId)
		{
			StoreFront front;
			m_FrontIdMap.TryGetValue(lStoreFrontId, out front);
			return front;
		}

		public StoreFront GetStoreFront(string lStoreFrontName)
		{
			StoreFront front;
			m_FrontNameMap.TryGetValue(lStoreFrontName, out front);
			return front;
		}

		public StoreFront GetStoreFrontByItem(int lStoreItemId)
		{
			StoreFront front;
			m_ItemIdFrontMap.TryGetValue(lStoreItemId, out front);
			return front;
		}
	}
}
