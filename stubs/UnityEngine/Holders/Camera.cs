// Stand-in for UnityEngine (engine): Camera, a plain holder with a plain perspective/orthographic projection
// (Unity's conventions: looks along +Z, viewport 0..1 from the bottom left, screen in pixels); rendering itself is a no-op.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum CameraType
	{
		Game = 1,
		SceneView = 2,
		Preview = 4,
		VR = 8,
		Reflection = 16
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1,
		DepthNormals = 2,
		MotionVectors = 4
	}

	public class Camera : Behaviour
	{
		public delegate void CameraCallback(Camera cam);

		public static CameraCallback onPreCull;
		public static CameraCallback onPreRender;
		public static CameraCallback onPostRender;

		static readonly List<Camera> s_Cameras = new List<Camera>();
		float m_Aspect = -1f;

		public Camera()
		{
			s_Cameras.Add(this);
		}

		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public CameraType cameraType { get; set; } = CameraType.Game;
		public RenderTexture targetTexture { get; set; }
		public DepthTextureMode depthTextureMode { get; set; }
		public bool useOcclusionCulling { get; set; } = true;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public Shader replacementShader { get; private set; }
		public string replacementTag { get; private set; }

		public int pixelWidth { get { return (int)(targetTexture != null ? targetTexture.width * rect.width : Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(targetTexture != null ? targetTexture.height * rect.height : Screen.height * rect.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * (pixelWidth / rect.width), rect.y * (pixelHeight / rect.height), pixelWidth, pixelHeight); } }

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
			set { m_Aspect = value; }
		}

		/// <summary>The first enabled, active camera tagged MainCamera, else the first enabled, active camera.</summary>
		public static Camera main
		{
			get
			{
				Camera lFirst = null;
				foreach (Camera lCamera in allCameras)
				{
					if (lCamera.CompareTag("MainCamera"))
						return lCamera;
					// Falling back to the first enabled, active camera is this stub's own
					// behaviour. Unity's Camera.main gives null when no enabled camera is tagged
					// MainCamera.
					if (lFirst == null)
						lFirst = lCamera;
				}
				return lFirst;
			}
		}

		public static Camera current { get; private set; }

		public static Camera[] allCameras
		{
			get
			{
				s_Cameras.RemoveAll(c => c == null);
				return s_Cameras.FindAll(c => c.isActiveAndEnabled).ToArray();
			}
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			targetTexture = other.targetTexture;
			depthTextureMode = other.depthTextureMode;
			useOcclusionCulling = other.useOcclusionCulling;
			rect = other.rect;
			m_Aspect = other.m_Aspect;
			enabled = other.enabled;
			if (transform != null && other.transform != null)
			{
				transform.position = other.transform.position;
				transform.rotation = other.transform.rotation;
			}
		}

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			replacementShader = shader;
			this.replacementTag = replacementTag;
		}

		public void ResetReplacementShader()
		{
			replacementShader = null;
			replacementTag = null;
		}

		/// <summary>No pixels are drawn; the render callbacks still run as in Unity.</summary>
		public void Render()
		{
			current = this;
			onPreCull?.Invoke(this);
			onPreRender?.Invoke(this);
			onPostRender?.Invoke(this);
			current = null;
		}

		/// <summary>
		/// The shader and tag are ignored, and it runs the same callbacks as Render. Unity renders
		/// with the replacement shader instead.
		/// </summary>
		public void RenderWithShader(Shader shader, string replacementTag) { Render(); }

		Vector3 Position { get { return transform != null ? transform.position : Vector3.zero; } }
		Quaternion Rotation { get { return transform != null ? transform.rotation : Quaternion.identity; } }

		/// <summary>Half the view's height at the given distance along the view.</summary>
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 lLocal = Quaternion.Inverse(Rotation) * (position - Position);
			float lHalfH = HalfHeight(lLocal.z);
			float lHalfW = lHalfH * aspect;
			if (lHalfH == 0f)
				return new Vector3(0.5f, 0.5f, lLocal.z);
			return new Vector3(lLocal.x / (2f * lHalfW) + 0.5f, lLocal.y / (2f * lHalfH) + 0.5f, lLocal.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float lHalfH = HalfHeight(position.z);
			float lHalfW = lHalfH * aspect;
			Vector3 lLocal = new Vector3((position.x - 0.5f) * 2f * lHalfW, (position.y - 0.5f) * 2f * lHalfH, position.z);
			return Position + Rotation * lLocal;
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect lRect = pixelRect;
			return new Vector3(lRect.x + position.x * lRect.width, lRect.y + position.y * lRect.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect lRect = pixelRect;
			return new Vector3((position.x - lRect.x) / lRect.width, (position.y - lRect.y) / lRect.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 lNear = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic)
				return new Ray(lNear, Rotation * Vector3.forward);
			return new Ray(lNear, lNear - Position);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
