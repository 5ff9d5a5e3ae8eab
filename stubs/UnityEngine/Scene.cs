// Stand-in for the Unity engine's scene types (colliders, Physics raycasts, Ray, RaycastHit,
// LayerMask, Space, Animation, AnimationClip, AssetBundle, SleepTimeout): a ray hits box colliders
// only, as no other shape is known here. Not Unity; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public struct Ray
	{
		private Vector3 rayDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			rayDirection = direction.normalized;
		}

		public Vector3 origin;

		public Vector3 direction
		{
			get { return rayDirection; }
			set { rayDirection = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + rayDirection * distance;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>
	/// A bit per layer. Layer names stand for the project's layer settings: Unity's built-in
	/// layers keep their numbers, other names get the next free user layer when first asked.
	/// </summary>
	public struct LayerMask
	{
		private static readonly List<string> layerNames = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null
		};

		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int layer = layerNames.IndexOf(layerName);
			if (layer < 0 && layerNames.Count < 32)
			{
				layerNames.Add(layerName);
				layer = layerNames.Count - 1;
			}
			return layer;
		}
	}

	/// <summary>
	/// An axis-aligned box by its center and size.
	/// </summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 low = min;
			Vector3 high = max;
			return point.x >= low.x && point.x <= high.x && point.y >= low.y && point.y <= high.y && point.z >= low.z && point.z <= high.z;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>
		/// The world box around the collider; a plain collider has no shape, only its position.
		/// </summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}

		/// <summary>
		/// Where the ray first meets this collider within maxDistance; a plain collider has no
		/// shape here and is never hit.
		/// </summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	/// <summary>
	/// A box of size around center, in the space of its transform (position, rotation, scale).
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 low = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 high = -low;
				for (int corner = 0; corner < 8; corner++)
				{
					Vector3 local = center + new Vector3((corner & 1) == 0 ? -size.x / 2 : size.x / 2, (corner & 2) == 0 ? -size.y / 2 : size.y / 2, (corner & 4) == 0 ? -size.z / 2 : size.z / 2);
					Vector3 world = transform.TransformPoint(local);
					low = new Vector3(Math.Min(low.x, world.x), Math.Min(low.y, world.y), Math.Min(low.z, world.z));
					high = new Vector3(Math.Max(high.x, world.x), Math.Max(high.y, world.y), Math.Max(high.z, world.z));
				}
				return new Bounds((low + high) * 0.5f, high - low);
			}
		}

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 target = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
			Vector3 direction = target - origin;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] half = { Mathf.Abs(size.x) / 2, Mathf.Abs(size.y) / 2, Mathf.Abs(size.z) / 2 };
			float enter = 0f;
			float exit = float.PositiveInfinity;
			int enterAxis = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				if (d[axis] == 0)
				{
					if (o[axis] < -half[axis] || o[axis] > half[axis])
					{
						return false;
					}
					continue;
				}
				float t1 = (-half[axis] - o[axis]) / d[axis];
				float t2 = (half[axis] - o[axis]) / d[axis];
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					enterAxis = axis;
				}
				exit = Math.Min(exit, t2);
				if (enter > exit)
				{
					return false;
				}
			}
			// Parameters along the local direction are the world distances along the unit ray.
			if (enter > maxDistance)
			{
				return false;
			}
			hitInfo.point = ray.GetPoint(enter);
			hitInfo.distance = enter;
			hitInfo.collider = this;
			if (enterAxis >= 0)
			{
				float sign = d[enterAxis] > 0 ? -1 : 1;
				Vector3 localNormal = enterAxis == 0 ? new Vector3(sign, 0, 0) : enterAxis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign);
				hitInfo.normal = transform.TransformDirection(localNormal);
			}
			return true;
		}
	}

	public static class Physics
	{
		private const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		/// <summary>
		/// The nearest hit among the enabled colliders of active objects on the layers of the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>())
			{
				RaycastHit hit;
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
					&& collider.Raycast(ray, out hit, distance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}
	}

	public class AnimationClip : Object
	{
	}

	/// <summary>
	/// Clips by name, and which of them play: CrossFade plays one alone, Blend adds one. Each
	/// change makes new collections, so a copy of the object keeps its own.
	/// </summary>
	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		private HashSet<string> playing = new HashSet<string>();

		public void AddClip(AnimationClip clip, string newName)
		{
			clips = new Dictionary<string, AnimationClip>(clips) { [newName] = clip };
		}

		public AnimationClip GetClip(string name)
		{
			AnimationClip clip;
			return clips.TryGetValue(name, out clip) ? clip : null;
		}

		public void RemoveClip(string clipName)
		{
			clips = clips.Where(c => c.Key != clipName).ToDictionary(c => c.Key, c => c.Value);
			playing = new HashSet<string>(playing.Where(p => p != clipName));
		}

		public void CrossFade(string animation)
		{
			if (clips.ContainsKey(animation))
			{
				playing = new HashSet<string> { animation };
			}
			else
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			}
		}

		public void Blend(string animation)
		{
			if (clips.ContainsKey(animation))
			{
				playing = new HashSet<string>(playing) { animation };
			}
		}
	}

	/// <summary>
	/// Assets by name. Unity's bundle format isn't read here: a placeholder bundle file is text,
	/// one "TypeName assetName" line an asset, the first the main asset; each asset is a blank
	/// placeholder of that stand-in type, its object fields blank placeholders of the same name.
	/// Words after the asset name are the asset's strings (a StringHolder's bone names): they fill
	/// its string array field.
	/// </summary>
	public class AssetBundle : Object
	{
		private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public Object mainAsset { get; private set; }

		internal AssetBundle(byte[] data)
		{
			foreach (string line in System.Text.Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] parts = line.Trim().Split(' ');
				Type type = parts.Length >= 2 ? typeof(AssetBundle).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]) : null;
				if (type != null)
				{
					Object asset = Placeholder(type, parts[1]);
					foreach (System.Reflection.FieldInfo field in type.GetFields().Where(f => f.FieldType == typeof(string[])))
					{
						field.SetValue(asset, parts.Skip(2).ToArray());
					}
					assets[parts[1]] = asset;
					mainAsset = mainAsset ?? asset;
				}
			}
		}

		private static Object Placeholder(Type type, string assetName)
		{
			Object asset = (Object) Activator.CreateInstance(type, true);
			asset.name = assetName;
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				if (typeof(Object).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
				{
					field.SetValue(asset, Placeholder(field.FieldType, assetName));
				}
			}
			return asset;
		}

		public Object Load(string name, Type type)
		{
			Object asset;
			return assets.TryGetValue(name, out asset) && type.IsInstanceOfType(asset) ? asset : null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in assets.Values)
				{
					Destroy(asset);
				}
			}
			assets.Clear();
			mainAsset = null;
		}
	}
}
