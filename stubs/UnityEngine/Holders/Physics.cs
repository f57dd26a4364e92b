// Stand-in for UnityEngine (engine): 3D physics as plain holders. There is no 3D physics world: Physics.Raycast hits
// the colliders' world bounds, which they give from their transform. LayerMask knows Unity's built-in layers.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_Names = new string[32];

		static LayerMask()
		{
			s_Names[0] = "Default";
			s_Names[1] = "TransparentFX";
			s_Names[2] = "Ignore Raycast";
			s_Names[4] = "Water";
			s_Names[5] = "UI";
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
				if (s_Names[i] != null && s_Names[i] == layerName)
					return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			int lMask = 0;
			foreach (string lName in layerNames)
			{
				int lLayer = NameToLayer(lName);
				if (lLayer >= 0)
					lMask |= 1 << lLayer;
			}
			return lMask;
		}
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		/// <summary>The world-space axis-aligned box around the shape (its local box put through the transform).</summary>
		public Bounds bounds
		{
			get
			{
				Bounds lLocal = LocalBounds;
				if (transform == null)
					return lLocal;
				Vector3 lMin = lLocal.min;
				Vector3 lMax = lLocal.max;
				Bounds lWorld = new Bounds(transform.TransformPoint(lMin), Vector3.zero);
				for (int i = 1; i < 8; i++)
					lWorld.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? lMax.x : lMin.x, (i & 2) != 0 ? lMax.y : lMin.y, (i & 4) != 0 ? lMax.z : lMin.z)));
				return lWorld;
			}
		}

		internal virtual Bounds LocalBounds { get { return new Bounds(); } }

		/// <summary>A ray against this collider's world bounds.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			float lDistance;
			hitInfo = new RaycastHit();
			if (!enabled || !bounds.IntersectRay(ray, out lDistance) || lDistance > maxDistance)
				return false;
			hitInfo = new RaycastHit { collider = this, distance = lDistance, point = ray.GetPoint(lDistance), normal = -ray.direction };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * (radius * 2f)); } }
	}

	/// <summary>No 3D world: a ray with a hit info hits collider bounds, other casts hit nothing. Gravity and the layer collision matrix are kept.</summary>
	public static class Physics
	{
		static readonly HashSet<int> s_Ignored = new HashSet<int>();

		public const int DefaultRaycastLayers = -5;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		static int Pair(int a, int b) { return a < b ? a * 32 + b : b * 32 + a; }

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore)
				s_Ignored.Add(Pair(layer1, layer2));
			else
				s_Ignored.Remove(Pair(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_Ignored.Contains(Pair(layer1, layer2)); }

		/// <summary>The nearest hit on the bounds of the active colliders in the layers of the mask.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = new RaycastHit();
			bool lFound = false;
			foreach (Collider lCollider in Object.FindObjectsOfType<Collider>())
			{
				RaycastHit lHit;
				if ((layerMask & (1 << lCollider.gameObject.layer)) != 0 && lCollider.Raycast(ray, out lHit, maxDistance) && (!lFound || lHit.distance < hitInfo.distance))
				{
					hitInfo = lHit;
					lFound = true;
				}
			}
			return lFound;
		}
	}
}
