/*
 * Adapts a Unity ResourceRequest to IResourceAdapterRequest. Each member forwards straight to the
 * wrapped request: it reads the asset, done state and progress, and sets the priority.
 */
using UnityEngine;

namespace BrivaRo.TalnoDex
{
	public class DefaultResourcesRequest : IResourceAdapterRequest
	{
		ResourceRequest m_Request;
		
		public DefaultResourcesRequest(ResourceRequest lOriginalRequest)
		{
			m_Request = lOriginalRequest;
		}
		
		public Object Asset {
			get {
				return m_Request.asset;
			}
		}

		public bool IsDone ()
		{
			return m_Request.isDone;
		}

		public int Priority {
			set {
				m_Request.priority = value;
			}
		}

		public float Progress ()
		{
			return m_Request.progress;
		}
	}
}
