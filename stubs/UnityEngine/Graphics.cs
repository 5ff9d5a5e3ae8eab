// Stand-in for the Unity engine's rendering types (textures, Material, Shader, renderers, Mesh,
// Camera, Light, GUITexture/GUIText/TextMesh, QualitySettings, SystemInfo): they keep the values
// set on them and draw nothing. Not Unity; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }

	public enum TextureFormat { RGB24 = 3 }

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>
	/// A texture of a size; nothing is drawn into it here.
	/// </summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		/// <summary>
		/// Copies from the active render texture, where nothing is rendered here.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}

		/// <summary>
		/// A texture of the size PNG data gives; other data gives Unity's 8x8 stand-in image.
		/// </summary>
		internal static Texture2D FromImageData(byte[] data)
		{
			bool png = data != null && data.Length >= 24 && data[0] == 0x89 && data[1] == (byte) 'P' && data[2] == (byte) 'N' && data[3] == (byte) 'G';
			return png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
		}

		private static int BigEndian(byte[] data, int offset)
		{
			return data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		public void Release()
		{
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// The shader of that name; every name stands for a shader here.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	/// <summary>
	/// A shader with the textures, colours, offsets and scales set on its named properties.
	/// </summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		private readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader;

		/// <summary>
		/// A material read from an asset bundle.
		/// </summary>
		private Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			textures = new Dictionary<string, Texture>(source.textures);
			colors = new Dictionary<string, Color>(source.colors);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		private Texture GetTexture(string propertyName)
		{
			Texture texture;
			return textures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			textures[propertyName] = texture;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset)
		{
			offsets[propertyName] = offset;
		}

		public void SetTextureScale(string propertyName, Vector2 scale)
		{
			scales[propertyName] = scale;
		}
	}

	/// <summary>
	/// Its materials; each change makes a new array, so a copy of the object keeps its own.
	/// </summary>
	public class Renderer : Component
	{
		private Material[] rendererMaterials = new Material[0];

		public bool enabled = true;

		public Material material
		{
			get { return rendererMaterials.Length == 0 ? null : rendererMaterials[0]; }
			set
			{
				Material[] changed = rendererMaterials.Length == 0 ? new Material[1] : (Material[]) rendererMaterials.Clone();
				changed[0] = value;
				rendererMaterials = changed;
			}
		}

		/// <summary>
		/// A copy of the array of materials; set a whole new array to change them.
		/// </summary>
		public Material[] materials
		{
			get { return (Material[]) rendererMaterials.Clone(); }
			set { rendererMaterials = (Material[]) value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
	}

	/// <summary>
	/// Vertices, texture coordinates and the triangles of each submesh.
	/// </summary>
	public class Mesh : Object
	{
		private List<int[]> subMeshes = new List<int[]> { new int[0] };

		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];

		public int subMeshCount { get { return subMeshes.Count; } }

		public int[] triangles
		{
			get { return subMeshes.SelectMany(s => s).ToArray(); }
			set { subMeshes = new List<int[]> { (int[]) value.Clone() }; }
		}

		private int[] GetTriangles(int submesh)
		{
			return (int[]) subMeshes[submesh].Clone();
		}

		/// <summary>
		/// The normal of each vertex, summed over the faces around it.
		/// </summary>
		public void RecalculateNormals()
		{
			Vector3[] sums = new Vector3[vertices.Length];
			int[] all = triangles;
			for (int i = 0; i + 2 < all.Length; i += 3)
			{
				Vector3 face = Vector3.Cross(vertices[all[i + 1]] - vertices[all[i]], vertices[all[i + 2]] - vertices[all[i]]);
				sums[all[i]] += face;
				sums[all[i + 1]] += face;
				sums[all[i + 2]] += face;
			}
			normals = sums.Select(n => n.normalized).ToArray();
		}

		/// <summary>
		/// This mesh becomes the given submeshes one after another, each its own submesh unless
		/// merged; transforms are not applied here.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> newVertices = new List<Vector3>();
			List<Vector2> newUv = new List<Vector2>();
			List<int[]> newSubMeshes = new List<int[]>();
			foreach (CombineInstance instance in combine)
			{
				int offset = newVertices.Count;
				newVertices.AddRange(instance.mesh.vertices);
				newUv.AddRange(instance.mesh.uv);
				newSubMeshes.Add(instance.mesh.GetTriangles(instance.subMeshIndex).Select(t => t + offset).ToArray());
			}
			vertices = newVertices.ToArray();
			uv = newUv.ToArray();
			subMeshes = mergeSubMeshes ? new List<int[]> { newSubMeshes.SelectMany(s => s).ToArray() } : newSubMeshes;
		}
	}

	/// <summary>
	/// A perspective camera looking down its transform's forward axis over the whole screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public RenderTexture targetTexture;

		/// <summary>
		/// The first enabled camera tagged "MainCamera".
		/// </summary>
		public static Camera main
		{
			get
			{
				return GameObject.FindGameObjectsWithTag("MainCamera").SelectMany(g => g.GetComponents<Camera>()).FirstOrDefault(c => c.enabled);
			}
		}

		public float fov
		{
			get { return fieldOfView; }
			set { fieldOfView = value; }
		}

		private float TanHalfFov
		{
			get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		}

		private float Aspect
		{
			get { return Screen.height == 0 ? 1f : (float) Screen.width / Screen.height; }
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = (2f * position.x / Screen.width - 1f) * TanHalfFov * Aspect;
			float y = (2f * position.y / Screen.height - 1f) * TanHalfFov;
			return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
		}

		/// <summary>
		/// Screen pixels of a world point, with z its distance in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			if (local.z == 0)
			{
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
			}
			float x = local.x / (local.z * TanHalfFov * Aspect);
			float y = local.y / (local.z * TanHalfFov);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		public void Render()
		{
		}
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public static class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	/// <summary>
	/// Facts about the machine the game runs on.
	/// </summary>
	public static class SystemInfo
	{
		public static string deviceModel { get { return Environment.OSVersion.ToString(); } }

		/// <summary>
		/// The same on each run on this machine: a hash of its name.
		/// </summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
				return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
			}
		}

		/// <summary>
		/// No graphics device here: no video memory and no shader model.
		/// </summary>
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }
	}
}
