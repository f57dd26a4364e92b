/*
 * Contract for loading a typed asset by path, synchronously or asynchronously.
 */
using UnityEngine;
namespace BrivaRo.TalnoDex
{
	public interface IResourceAdapter 
	{
		Object Load(string lResourcePath, System.Type lType);
		IResourceAdapterRequest LoadAsync(string lResourcePath, System.Type lType);
	}
}
