using UnityEngine;
namespace BrivaRo.TalnoDex
{
	//This request will only have 1 object and nothing more.
	public interface IResourceAdapterRequest : IResourceAsyncOperation
	{
		/// <summary>
		/// The one loaded asset; check IsDone before relying on it.
		/// </summary>
		Object Asset {get;}
	}

}
