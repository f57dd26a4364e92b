/*
 * Resource adapter that puts a fixed root folder in front of every path before calling Unity's
 * Resources.Load or LoadAsync. Asynchronous results come back wrapped in DefaultResourcesRequest.
 */
using UnityEngine;
using System.Linq;

namespace BrivaRo.TalnoDex
{
	public class ResourceAdapterCustomRoot : IResourceAdapter
	{
		public string CustomRoot {get;private set;}
		
		public ResourceAdapterCustomRoot(string lCustomRoot)
		{
			// Rejects backslashes and a leading slash; a missing trailing slash is appended below
			// rather than rejected.
			if(lCustomRoot.Contains("\\") || lCustomRoot.StartsWith("/"))
			{
				throw new System.Exception("CustomRootResourcesAdapter did not expect a path containing backslashes, starting with a forward slash or ending without a forward slash '/' ");
			}
			
			CustomRoot = lCustomRoot.Trim();
			// An empty root stays empty, so paths load unchanged, while "UI" becomes "UI/".
			if(CustomRoot.Length > 0 && !CustomRoot.EndsWith("/"))
			{
				CustomRoot += "/";
			}
		}
		
		public Object Load(string lResourcePath, System.Type lType)
		{
			// Plain concatenation, so root "UI/" with path "Icon" loads "UI/Icon".
			return Resources.Load(CustomRoot+lResourcePath, lType);
		}

		public IResourceAdapterRequest LoadAsync(string lResourcePath, System.Type lType)
		{
			return new DefaultResourcesRequest(Resources.LoadAsync(CustomRoot+lResourcePath, lType));	
		}
	}

}
