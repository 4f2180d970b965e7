// Stand-in for UnityEngine's rendering types (Renderer, Material, Shader, Texture, Texture2D, Font, Camera): they keep what they are given and draw nothing.
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, BGRA32 = 14 }
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Renderer : Component
	{
		Material[] mats;
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public Material[] materials
		{
			get { if (mats == null || mats.Length == 0) mats = new[] { new Material((Shader)null) }; return mats; }
			set { mats = value; }
		}
		/// <summary>
		/// material and sharedMaterial give the same stored object, unlike Unity, whose material
		/// makes a per-renderer copy on first access.
		/// </summary>
		public Material material { get { return materials[0]; } set { mats = new[] { value }; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// An unknown name gives a new cached Shader and never null, unlike Unity, which returns
		/// null.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		// シェーダーのプロパティ名ごとの値 (色, 数値, テクスチャ, オフセット, スケール)
		public Dictionary<string, object> values = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; values = new Dictionary<string, object>(source.values); }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = -1;
		T Get<T>(string key, T def) { return values.TryGetValue(key, out object v) ? (T)v : def; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex.offset", Vector2.zero); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return Get("_MainTex.scale", Vector2.one); } set { SetTextureScale("_MainTex", value); } }
		public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { values[propertyName + ".offset"] = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { values[propertyName + ".scale"] = scale; }
	}

	public class Font : Object { }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public int anisoLevel { get; set; } = 1;
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public float mipMapBias { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public TextureFormat format { get; private set; }
		internal Texture2D() : this(8, 8) { }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear = false)
		{
			this.width = width; this.height = height; this.format = format;
		}
		/// <summary>
		/// Does nothing, unlike Unity, which compresses the texture.
		/// </summary>
		public void Compress(bool highQuality) { }

		// PNG/JPEG のヘッダから大きさを読む。読めなければ 8x8 にして false
		public bool LoadImage(byte[] data)
		{
			// Only the size is read from the PNG or JPEG header; unlike Unity, no pixels are
			// decoded.
			int w = 0, h = 0;
			if (data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G') {
				w = Be(data, 16, 4); h = Be(data, 20, 4);
			}
			else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8) {
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF; i += 2 + Be(data, i + 2, 2)) {
					int m = data[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = Be(data, i + 5, 2); w = Be(data, i + 7, 2); break; }
				}
			}
			bool ok = w > 0 && h > 0;
			width = ok ? w : 8; height = ok ? h : 8;
			return ok;
		}
		static int Be(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }

		// 棚詰めで並べ、収まる最小の 2 のべき乗の大きさにする。最大でも収まらなければ縮めて詰める
		public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
		{
			// Only the rects and this texture's size are set, and makeNoLongerReadable is ignored;
			// Unity also copies the textures' pixels into the atlas.
			for (float scale = 1; ; scale /= 2)
				for (int size = 1; size <= maximumAtlasSize; size *= 2) {
					var rects = new Rect[textures.Length];
					int x = 0, y = 0, row = 0;
					bool fits = true;
					for (int i = 0; i < textures.Length && fits; i++) {
						int w = Math.Max(1, (int)(textures[i].width * scale)), h = Math.Max(1, (int)(textures[i].height * scale));
						if (x + w > size) { x = 0; y += row + padding; row = 0; }
						fits = x + w <= size && y + h <= size;
						rects[i] = new Rect((float)x / size, (float)y / size, (float)w / size, (float)h / size);
						x += w + padding; row = Math.Max(row, h);
					}
					if (fits) { width = height = size; return rects; }
				}
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }
		// 画面の中央がカメラの位置、1 ワールド単位が 1 ピクセル
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.InverseTransformPoint(position);
			return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return transform.TransformPoint(new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, position.z));
		}
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward); }
	}
}
