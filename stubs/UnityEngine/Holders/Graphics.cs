// Stand-in for UnityEngine (engine): the rendering types as plain holders (Shader, Material, textures, meshes,
// renderers, particles, Graphics/GL/Gizmos). Values set are kept and given back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	/// <summary>A shader known by name; property names get stable ids.</summary>
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader lShader;
			// This stub creates and keeps a shader for any non-null name, so Find never fails.
			// Unity returns null for a shader name it doesn't know.
			if (!s_Shaders.TryGetValue(name, out lShader))
			{
				lShader = new Shader();
				lShader.name = name;
				s_Shaders[name] = lShader;
			}
			return lShader;
		}

		public static int PropertyToID(string name)
		{
			int lId;
			if (!s_Ids.TryGetValue(name, out lId))
			{
				lId = s_Ids.Count;
				s_Ids[name] = lId;
			}
			return lId;
		}

		/// <summary>
		/// The global setters store nothing in this stub. In Unity a global value is kept and can
		/// be read back, for example through Shader.GetGlobalFloat.
		/// </summary>
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalFloat(int nameID, float value) { }
		public static void SetGlobalColor(int nameID, Color value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalVector(int nameID, Vector4 value) { }
		public static void SetGlobalTexture(int nameID, Texture value) { }
	}

	/// <summary>Property values by id, shared by Material and MaterialPropertyBlock.</summary>
	public class MaterialPropertyBlock
	{
		internal Dictionary<int, object> m_Values = new Dictionary<int, object>();

		internal T Get<T>(int id, T fallback)
		{
			object lValue;
			return m_Values.TryGetValue(id, out lValue) && lValue is T ? (T)lValue : fallback;
		}

		public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
	}

	public class Material : Object
	{
		readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
		int m_RenderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of the source: its shader and values.</summary>
		public Material(Material source)
		{
			if (source == null)
				return;
			shader = source.shader;
			name = source.name;
			m_RenderQueue = source.m_RenderQueue;
			foreach (KeyValuePair<int, object> kv in source.m_Block.m_Values)
				m_Block.m_Values[kv.Key] = kv.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		/// <summary>
		/// Keywords are not recorded in this stub. Unity keeps them on the material, so
		/// IsKeywordEnabled and shaderKeywords reflect these calls.
		/// </summary>
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }

		public void SetFloat(string name, float value) { m_Block.SetFloat(name, value); }
		public void SetFloat(int nameID, float value) { m_Block.SetFloat(nameID, value); }
		public void SetColor(string name, Color value) { m_Block.SetColor(name, value); }
		public void SetTexture(string name, Texture value) { m_Block.SetTexture(name, value); }
		public Color GetColor(string name) { return m_Block.Get(Shader.PropertyToID(name), Color.white); }
		public Texture GetTexture(string name) { return m_Block.GetTexture(name); }
		public void SetTextureOffset(string name, Vector2 value) { m_Block.m_Values[Shader.PropertyToID(name + "_ST.offset")] = value; }
		public Vector2 GetTextureOffset(string name) { return m_Block.Get(Shader.PropertyToID(name + "_ST.offset"), Vector2.zero); }
		public void SetTextureScale(string name, Vector2 value) { m_Block.m_Values[Shader.PropertyToID(name + "_ST.scale")] = value; }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	/// <summary>A texture of a size; its pixels are not kept (nothing reads them).</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false)
		{
		}

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
		{
			m_Width = width;
			m_Height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		public void SetPixel(int x, int y, Color color) { }

		public void Apply() { }

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			return true;
		}

		/// <summary>Takes the size from a PNG header when there is one. No pixels are decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
				Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			// This returns true for any data, including null or bytes that are no image, unlike
			// Unity, which returns false when it can't read the image. Data without the PNG
			// signature leaves the size unchanged.
			return true;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly List<RenderTexture> s_Free = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			m_Width = width;
			m_Height = height;
			this.depth = depth;
			this.format = format;
		}

		public static RenderTexture active { get; set; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public bool useMipMap { get; set; }
		public bool autoGenerateMips { get; set; } = true;
		public int antiAliasing { get; set; } = 1;

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
		{
			// A pooled texture is reused when width, height, depth and format match, even if
			// readWrite or antiAliasing differ. In that case the reused texture keeps its old
			// antiAliasing value. Unity's pool tells textures with those settings apart.
			RenderTexture lTexture = s_Free.Find(t => t != null && t.m_Width == width && t.m_Height == height && t.depth == depthBuffer && t.format == format);
			if (lTexture != null)
			{
				s_Free.Remove(lTexture);
				return lTexture;
			}
			return new RenderTexture(width, height, depthBuffer, format, readWrite) { antiAliasing = antiAliasing };
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp != null && !s_Free.Contains(temp))
				s_Free.Add(temp);
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public bool isReadable { get; private set; } = true;

		public void UploadMeshData(bool markNoLongerReadable) { isReadable = !markNoLongerReadable; }
	}

	public class Renderer : Component
	{
		Material[] m_Shared = new Material[0];
		bool m_Instanced;

		public int sortingOrder { get; set; }

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set
			{
				if (m_Shared.Length == 0)
					m_Shared = new Material[1];
				m_Shared[0] = value;
				m_Instanced = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Shared.Clone(); }
			set
			{
				m_Shared = value == null ? new Material[0] : (Material[])value.Clone();
				m_Instanced = false;
			}
		}

		/// <summary>As in Unity: the first access gives this renderer its own copies of the shared materials.</summary>
		public Material material
		{
			get
			{
				Instance();
				return m_Shared.Length > 0 ? m_Shared[0] : null;
			}
			set
			{
				sharedMaterial = value;
				m_Instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])m_Shared.Clone();
			}
			set
			{
				sharedMaterials = value;
				m_Instanced = true;
			}
		}

		void Instance()
		{
			if (m_Instanced)
				return;
			for (int i = 0; i < m_Shared.Length; i++)
			{
				if (m_Shared[i] != null)
				{
					Material lCopy = new Material(m_Shared[i]);
					lCopy.name = m_Shared[i].name + " (Instance)";
					m_Shared[i] = lCopy;
				}
			}
			m_Instanced = true;
		}

		/// <summary>
		/// The block is not kept in this stub, so it changes nothing read back from the renderer.
		/// Unity stores it per renderer, and GetPropertyBlock returns its values.
		/// </summary>
		public void SetPropertyBlock(MaterialPropertyBlock properties) { }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public Gradient colorGradient { get; set; } = new Gradient();

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public sealed class Font : Object
	{
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	/// <summary>A particle system holder: Play/Stop/Pause state and the main module's values; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
			}

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color;

			public MinMaxGradient(Color color)
			{
				this.color = color;
			}

			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		/// <summary>Reads and writes through to its particle system, as Unity's module does.</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system)
			{
				m_System = system;
			}

			public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
			public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
		}

		MinMaxCurve m_StartSize = 1f;
		MinMaxGradient m_StartColor = Color.white;
		int m_MaxParticles = 1000;
		bool m_Playing;
		bool m_Paused;

		public MainModule main { get { return new MainModule(this); } }
		public float time { get; set; }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }

		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren && gameObject != null ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.m_Playing = true;
				p.m_Paused = false;
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.m_Playing = false;
				p.m_Paused = false;
			}
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.time = 0f;
		}
	}

	public sealed class Graphics
	{
		/// <summary>
		/// Both Blit overloads do nothing here, so dest keeps its old size and format and no
		/// material is applied. Unity copies source into the destination through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, Material mat) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
	}

	public sealed class GL
	{
		static readonly Stack<Matrix4x4> s_Matrices = new Stack<Matrix4x4>();

		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

		public static void PushMatrix() { s_Matrices.Push(modelview); }
		public static void PopMatrix() { modelview = s_Matrices.Count > 0 ? s_Matrices.Pop() : Matrix4x4.identity; }
		public static void LoadOrtho() { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}
