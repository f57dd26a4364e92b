/*
 * Signals a repeated front id, front name or item id found while StoreFrontCollection builds its
 * lookup maps.
 */
using System;

namespace BrivaRo.Store
{
	/// <summary>
	/// Store exceptions.
	/// </summary>
	public class DuplicateStoreEntryException : Exception
	{
		public DuplicateStoreEntryException(string lMessage = null, Exception lInnerException = null) : base(lMessage, lInnerException)
		{
			
		}
	}
}
