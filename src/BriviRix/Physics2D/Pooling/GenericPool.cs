/*
 * Hands out reusable objects from a stack prefilled with lSize instances, creating new ones once
 * it is empty, and records each handed-out object in an in-use list so Return accepts only objects
 * this pool gave out. Get and Return lock that list.
 */
using System;
using System.Collections.Generic;
using BriviRix.Physics2D.Logging;


namespace BriviRix.Physics2D.Pooling
{
	public class GenericPool<T> where T : new()
	{
		private Action<T> m_OnReturn;
		private Stack<T> m_Available = new Stack<T>();
		private List<T> m_InUse = new List<T>();


		public GenericPool(int lSize, Action<T> lOnReturn=null)
		{
			m_OnReturn = lOnReturn;
			for (int i = 0; i < lSize; i++) 
			{
				m_Available.Push(new T());

			}
		}
		
		public T Get()
		{
			lock (m_InUse) 
			{
				if (m_Available.Count > 0) 
				{
					T t = m_Available.Pop();
					m_InUse.Add(t);
					return t;
				}
				else
				{
					T t = new T();
					m_InUse.Add(t);
					return t;
				}
			}
		}


		public void Return(T lObject)
		{
			lock (m_InUse) 
			{
				if (m_InUse.Remove(lObject)) 
				{
					if (m_OnReturn != null) 
					{
						m_OnReturn(lObject);
					}
					m_Available.Push(lObject);
				}
				else
				{
					Debug.LogError("Unable to return object to a pool it does not belong to.");
				}
			}
		}
		
		public int Size 
		{
			// Counts all objects created, idle or in use: lSize 4, then six Gets without a Return,
			// gives 6.
			get {  return m_InUse.Count + m_Available.Count; }
		}
	}

}
