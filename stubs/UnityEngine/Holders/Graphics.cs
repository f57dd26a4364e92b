// Stand-in for UnityEngine (engine): the rendering types as plain holders (Shader, Material, textures, meshes,
// renderers, particles, lights, Graphics/GL/Gizmos). Values set are kept and given back; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Shadowmap = 3, RGB565 = 4, ARGB4444 = 5, ARGB1555 = 6, Default = 7, DefaultHDR = 9, ARGBFloat = 11, RGFloat = 12, RGHalf = 13, RFloat = 14, RHalf = 15, R8 = 16 }
	public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }

	/// <summary>A shader known by name; property names get stable ids; global values are kept.</summary>
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
		static readonly List<string> s_Names = new List<string>();
		internal static readonly Dictionary<int, object> s_Globals = new Dictionary<int, object>();
		static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();

		public int maximumLOD { get; set; }
		public bool isSupported { get { return true; } }

		public static Shader Find(string name)
		{
			if (name == null)
				return null;
			Shader lShader;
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
				lId = s_Names.Count;
				s_Names.Add(name);
				s_Ids[name] = lId;
			}
			return lId;
		}

		internal static string IdToName(int id) { return id >= 0 && id < s_Names.Count ? s_Names[id] : "id" + id; }

		public static void SetGlobalFloat(string name, float value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalFloat(int nameID, float value) { s_Globals[nameID] = value; }
		public static void SetGlobalInt(string name, int value) { s_Globals[PropertyToID(name)] = (float)value; }
		public static void SetGlobalInt(int nameID, int value) { s_Globals[nameID] = (float)value; }
		public static void SetGlobalColor(string name, Color value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalColor(int nameID, Color value) { s_Globals[nameID] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalVector(int nameID, Vector4 value) { s_Globals[nameID] = value; }
		public static void SetGlobalTexture(string name, Texture value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalTexture(int nameID, Texture value) { s_Globals[nameID] = value; }
		public static void SetGlobalMatrix(string name, Matrix4x4 value) { s_Globals[PropertyToID(name)] = value; }
		public static void SetGlobalMatrix(int nameID, Matrix4x4 value) { s_Globals[nameID] = value; }
		public static void EnableKeyword(string keyword) { s_GlobalKeywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_GlobalKeywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_GlobalKeywords.Contains(keyword); }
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

		public bool isEmpty { get { return m_Values.Count == 0; } }
		public void Clear() { m_Values.Clear(); }
		public void SetFloat(string name, float value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetFloat(int nameID, float value) { m_Values[nameID] = value; }
		public void SetInt(string name, int value) { m_Values[Shader.PropertyToID(name)] = (float)value; }
		public void SetInt(int nameID, int value) { m_Values[nameID] = (float)value; }
		public void SetColor(string name, Color value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetColor(int nameID, Color value) { m_Values[nameID] = value; }
		public void SetVector(string name, Vector4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetVector(int nameID, Vector4 value) { m_Values[nameID] = value; }
		public void SetTexture(string name, Texture value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetTexture(int nameID, Texture value) { m_Values[nameID] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Values[Shader.PropertyToID(name)] = value; }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_Values[nameID] = value; }
		public float GetFloat(string name) { return Get(Shader.PropertyToID(name), 0f); }
		public float GetFloat(int nameID) { return Get(nameID, 0f); }
		public Color GetColor(string name) { return Get(Shader.PropertyToID(name), Color.clear); }
		public Color GetColor(int nameID) { return Get(nameID, Color.clear); }
		public Vector4 GetVector(string name) { return Get(Shader.PropertyToID(name), Vector4.zero); }
		public Vector4 GetVector(int nameID) { return Get(nameID, Vector4.zero); }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name), null); }
		public Texture GetTexture(int nameID) { return Get<Texture>(nameID, null); }
	}

	public class Material : Object
	{
		readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
		readonly HashSet<string> m_Keywords = new HashSet<string>();
		int m_RenderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of the source: its shader, values and keywords.</summary>
		public Material(Material source)
		{
			if (source == null)
				return;
			shader = source.shader;
			name = source.name;
			m_RenderQueue = source.m_RenderQueue;
			foreach (KeyValuePair<int, object> kv in source.m_Block.m_Values)
				m_Block.m_Values[kv.Key] = kv.Value;
			m_Keywords.UnionWith(source.m_Keywords);
		}

		public Shader shader { get; set; }
		public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }
		public int passCount { get { return 1; } }

		public string[] shaderKeywords
		{
			get { return new List<string>(m_Keywords).ToArray(); }
			set
			{
				m_Keywords.Clear();
				if (value != null)
					m_Keywords.UnionWith(value);
			}
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string name) { return m_Block.m_Values.ContainsKey(Shader.PropertyToID(name)); }
		public bool HasProperty(int nameID) { return m_Block.m_Values.ContainsKey(nameID); }
		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (KeyValuePair<int, object> kv in mat.m_Block.m_Values)
				m_Block.m_Values[kv.Key] = kv.Value;
		}

		public void SetFloat(string name, float value) { m_Block.SetFloat(name, value); }
		public void SetFloat(int nameID, float value) { m_Block.SetFloat(nameID, value); }
		public void SetInt(string name, int value) { m_Block.SetInt(name, value); }
		public void SetInt(int nameID, int value) { m_Block.SetInt(nameID, value); }
		public void SetColor(string name, Color value) { m_Block.SetColor(name, value); }
		public void SetColor(int nameID, Color value) { m_Block.SetColor(nameID, value); }
		public void SetVector(string name, Vector4 value) { m_Block.SetVector(name, value); }
		public void SetVector(int nameID, Vector4 value) { m_Block.SetVector(nameID, value); }
		public void SetTexture(string name, Texture value) { m_Block.SetTexture(name, value); }
		public void SetTexture(int nameID, Texture value) { m_Block.SetTexture(nameID, value); }
		public void SetMatrix(string name, Matrix4x4 value) { m_Block.SetMatrix(name, value); }
		public void SetMatrix(int nameID, Matrix4x4 value) { m_Block.SetMatrix(nameID, value); }
		public float GetFloat(string name) { return m_Block.GetFloat(name); }
		public float GetFloat(int nameID) { return m_Block.GetFloat(nameID); }
		public int GetInt(string name) { return (int)m_Block.GetFloat(name); }
		public int GetInt(int nameID) { return (int)m_Block.GetFloat(nameID); }
		public Color GetColor(string name) { return m_Block.Get(Shader.PropertyToID(name), Color.white); }
		public Color GetColor(int nameID) { return m_Block.Get(nameID, Color.white); }
		public Vector4 GetVector(string name) { return m_Block.GetVector(name); }
		public Vector4 GetVector(int nameID) { return m_Block.GetVector(nameID); }
		public Texture GetTexture(string name) { return m_Block.GetTexture(name); }
		public Texture GetTexture(int nameID) { return m_Block.GetTexture(nameID); }
		public void SetTextureOffset(string name, Vector2 value) { m_Block.m_Values[Shader.PropertyToID(name + "_ST.offset")] = value; }
		public void SetTextureOffset(int nameID, Vector2 value) { SetTextureOffset(Shader.IdToName(nameID), value); }
		public Vector2 GetTextureOffset(string name) { return m_Block.Get(Shader.PropertyToID(name + "_ST.offset"), Vector2.zero); }
		public Vector2 GetTextureOffset(int nameID) { return GetTextureOffset(Shader.IdToName(nameID)); }
		public void SetTextureScale(string name, Vector2 value) { m_Block.m_Values[Shader.PropertyToID(name + "_ST.scale")] = value; }
		public void SetTextureScale(int nameID, Vector2 value) { SetTextureScale(Shader.IdToName(nameID), value); }
		public Vector2 GetTextureScale(string name) { return m_Block.Get(Shader.PropertyToID(name + "_ST.scale"), Vector2.one); }
		public Vector2 GetTextureScale(int nameID) { return GetTextureScale(Shader.IdToName(nameID)); }
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
		public TextureWrapMode wrapMode { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(m_Width > 0 ? 1f / m_Width : 0f, m_Height > 0 ? 1f / m_Height : 0f); } }
	}

	/// <summary>A texture holding its pixels in memory (SetPixel/GetPixel work; LoadImage keeps the bytes).</summary>
	public class Texture2D : Texture
	{
		Color[] m_Pixels;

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
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }
		public bool isReadable { get { return true; } }
		internal byte[] m_Image;

		public static Texture2D whiteTexture { get { return Filled(Color.white); } }
		public static Texture2D blackTexture { get { return Filled(Color.black); } }

		static Texture2D Filled(Color c)
		{
			Texture2D lTexture = new Texture2D(4, 4);
			for (int i = 0; i < lTexture.m_Pixels.Length; i++)
				lTexture.m_Pixels[i] = c;
			return lTexture;
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < m_Width && y < m_Height)
				m_Pixels[y * m_Width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			if (m_Width == 0 || m_Height == 0)
				return Color.clear;
			x = Mathf.Clamp(x, 0, m_Width - 1);
			y = Mathf.Clamp(y, 0, m_Height - 1);
			return m_Pixels[y * m_Width + x];
		}

		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
		}

		public Color32[] GetPixels32() { return Array.ConvertAll(m_Pixels, c => (Color32)c); }
		public void SetPixels32(Color32[] colors) { SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color[width * height];
			return true;
		}

		/// <summary>Keeps the bytes; takes the size from a PNG header when there is one. No pixels are decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			m_Image = data;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
				Resize((data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19], (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23]);
			return true;
		}

		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
		public byte[] EncodeToPNG() { return m_Image ?? new byte[0]; }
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
		public bool isCreated { get; private set; }

		public bool Create() { isCreated = true; return true; }
		public void Release() { isCreated = false; }
		public bool IsCreated() { return isCreated; }
		public void DiscardContents() { }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default, RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1)
		{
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

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public bool isReadable { get; private set; } = true;

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			normals = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
		}

		public void RecalculateBounds()
		{
			if (vertices.Length == 0)
			{
				bounds = new Bounds();
				return;
			}
			Bounds lBounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices)
				lBounds.Encapsulate(v);
			bounds = lBounds;
		}

		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { isReadable = !markNoLongerReadable; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_Mesh;

		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (m_Mesh == null && sharedMesh != null)
					m_Mesh = Instantiate(sharedMesh);
				return m_Mesh ?? sharedMesh;
			}
			set
			{
				m_Mesh = value;
				sharedMesh = value;
			}
		}
	}

	public class Renderer : Component
	{
		Material[] m_Shared = new Material[0];
		bool m_Instanced;
		MaterialPropertyBlock m_Block;

		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }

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

		public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }

		public void GetPropertyBlock(MaterialPropertyBlock dest)
		{
			dest.m_Values.Clear();
			if (m_Block != null)
				foreach (KeyValuePair<int, object> kv in m_Block.m_Values)
					dest.m_Values[kv.Key] = kv.Value;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
	}

	public sealed class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[0];

		public Gradient colorGradient { get; set; } = new Gradient();
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }

		public int positionCount
		{
			get { return m_Positions.Length; }
			set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
		}

		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
		}

		public int GetPositions(Vector3[] positions)
		{
			int lCount = Math.Min(positions.Length, m_Positions.Length);
			Array.Copy(m_Positions, positions, lCount);
			return lCount;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public bool emitting { get; set; } = true;
		public Gradient colorGradient { get; set; } = new Gradient();
		public void Clear() { }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public sealed class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}

		public int fontSize { get; set; }
		public Material material { get; set; }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public float lineSpacing { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public enum LightType { Spot, Directional, Point, Area }
	public enum LightShadows { None, Hard, Soft }

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
	}

	/// <summary>A particle system holder: Play/Stop/Pause state and the main module's values; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constant;
			public float constantMin;
			public float constantMax;

			public MinMaxCurve(float constant)
			{
				this.constant = constant;
				constantMin = constantMax = constant;
			}

			public MinMaxCurve(float min, float max)
			{
				constant = max;
				constantMin = min;
				constantMax = max;
			}

			public float Evaluate(float time) { return constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color color;
			public Color colorMin;
			public Color colorMax;

			public MinMaxGradient(Color color)
			{
				this.color = color;
				colorMin = colorMax = color;
			}

			public MinMaxGradient(Color min, Color max)
			{
				color = max;
				colorMin = min;
				colorMax = max;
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

			public float duration { get { return m_System.duration; } set { m_System.duration = value; } }
			public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
			public bool playOnAwake { get { return m_System.playOnAwake; } set { m_System.playOnAwake = value; } }
			public MinMaxCurve startDelay { get { return m_System.m_StartDelay; } set { m_System.m_StartDelay = value; } }
			public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
			public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
			public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
			public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
			public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
			public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
			public int maxParticles { get { return m_System.m_MaxParticles; } set { m_System.m_MaxParticles = value; } }
		}

		MinMaxCurve m_StartDelay;
		MinMaxCurve m_StartLifetime = 5f;
		MinMaxCurve m_StartSpeed = 5f;
		MinMaxCurve m_StartSize = 1f;
		MinMaxCurve m_StartRotation;
		MinMaxGradient m_StartColor = Color.white;
		float m_SimulationSpeed = 1f;
		int m_MaxParticles = 1000;
		bool m_Playing;
		bool m_Paused;

		public MainModule main { get { return new MainModule(this); } }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing; } }
		public bool isEmitting { get { return isPlaying; } }
		public Color startColor { get { return m_StartColor.color; } set { m_StartColor = value; } }
		public float startSize { get { return m_StartSize.constant; } set { m_StartSize = value; } }
		public float startLifetime { get { return m_StartLifetime.constant; } set { m_StartLifetime = value; } }
		public float startSpeed { get { return m_StartSpeed.constant; } set { m_StartSpeed = value; } }
		public int maxParticles { get { return m_MaxParticles; } set { m_MaxParticles = value; } }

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

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				if (p.m_Playing)
					p.m_Paused = true;
		}

		public void Clear() { Clear(true); }

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.time = 0f;
		}

		public void Simulate(float t) { time += t; }
		public void Emit(int count) { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex) { }
		public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera, int submeshIndex, MaterialPropertyBlock properties) { }
	}

	public sealed class GL
	{
		static readonly Stack<Matrix4x4> s_Matrices = new Stack<Matrix4x4>();

		public static Matrix4x4 modelview { get; set; } = Matrix4x4.identity;

		public static void PushMatrix() { s_Matrices.Push(modelview); }
		public static void PopMatrix() { modelview = s_Matrices.Count > 0 ? s_Matrices.Pop() : Matrix4x4.identity; }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { modelview = Matrix4x4.identity; }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}
}
