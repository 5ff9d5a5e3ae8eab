// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform): a registry of named objects with components and messages.
// Not Unity; only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a;
			bool bNull = !b;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object) other : other == null && !this;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj);
		}

		/// <summary>
		/// The delay is ignored and the object goes to Engine.Destroy at once, unlike Unity, which
		/// destroys it only after delay seconds.
		/// </summary>
		public static void Destroy(Object obj, float delay)
		{
			Engine.Destroy(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Engine.Destroy(obj);
		}

		/// <summary>
		/// Takes the same path as Destroy, while Unity destroys the object at once here but defers
		/// Destroy until after the current update loop.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			Engine.Destroy(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component) obj).gameObject : null);
			if (go != null)
			{
				go.transform.root.gameObject.persistent = true;
			}
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Engine.Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject) copy).transform : ((Component) copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T) Engine.Instantiate(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		/// <summary>
		/// Only the components of active objects are searched, so typeof(GameObject) gives an empty
		/// array here, while Unity returns the active game objects for it.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return GameObject.All().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).Cast<Object>().ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T) FindObjectOfType(typeof(T));
		}
	}

	public class GameObject : Object
	{
		private static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		private bool activeSelf = true;
		private Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.attach(this);
			components.Add(ownTransform);
			all.Add(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		internal static IEnumerable<GameObject> All()
		{
			return all.ToArray();
		}

		internal static void Unregister(GameObject go)
		{
			all.Remove(go);
		}

		public Transform transform { get { return ownTransform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public bool activeSelfValue { get { return activeSelf; } }

		public void SetActive(bool value)
		{
			if (activeSelf == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			Engine.ActiveChanged(this, wasActive);
		}

		public void SetActiveRecursively(bool value)
		{
			SetActive(value);
			foreach (Transform child in transform)
			{
				child.gameObject.SetActiveRecursively(value);
			}
		}

		/// <summary>
		/// Adds the component, first adding any component its RequireComponent names that the
		/// object lacks, as Unity does.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null)
				{
					AddComponent(required.m_Type0);
				}
			}
			Component component = (Component) Engine.Create(type);
			component.attach(this);
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T) AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public Component GetComponent(string typeName)
		{
			return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == typeName);
		}

		public T GetComponent<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
		}

		public Component[] GetComponents(Type type)
		{
			return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed).OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentsInChildren<T>(false).FirstOrDefault();
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentsInChildren(type, false).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}

		public Component[] GetComponentsInChildren(Type type)
		{
			return GetComponentsInChildren(type, false);
		}

		internal IEnumerable<GameObject> Descendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				yield break;
			}
			yield return this;
			foreach (Transform child in transform)
			{
				foreach (GameObject go in child.gameObject.Descendants(includeInactive))
				{
					yield return go;
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
			}
		}

		/// <summary>
		/// Broadcasts default to DontRequireReceiver here, while Unity's default is
		/// RequireReceiver, which logs an error when no object in the hierarchy has the method.
		/// </summary>
		public void BroadcastMessage(string methodName)
		{
			BroadcastMessage(methodName, null, SendMessageOptions.DontRequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>
		/// The options argument is ignored, so nothing is logged when no object receives the
		/// message; under RequireReceiver Unity logs an error.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (GameObject go in Descendants(false).ToList())
			{
				Engine.Send(go, methodName, value);
			}
		}

		/// <summary>
		/// The options argument is ignored here; under RequireReceiver, which
		/// Component.SendMessageUpwards passes, Unity logs an error when no object up to the root
		/// has the method.
		/// </summary>
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Engine.Send(t.gameObject, methodName, value);
			}
		}

		/// <summary>
		/// An active object by name, or by a path "A/B/C" from a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in all)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool matches = true;
				for (int i = path.Length - 2; i >= 0 && matches; i--)
				{
					t = t.parent;
					matches = t != null && t.name == path[i];
				}
				if (matches && (path.Length == 1 || !name.StartsWith("/") || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return all.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		private GameObject owner;

		internal void attach(GameObject go)
		{
			owner = go;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner != null ? owner.name : base.name; }
			set { if (owner != null) owner.name = value; else base.name = value; }
		}

		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }
		public Collider collider { get { return owner.collider; } }
		public GUITexture guiTexture { get { return owner.guiTexture; } }

		/// <summary>
		/// Unity 3's shorthand for the object's active state.
		/// </summary>
		public bool active { get { return owner.active; } set { owner.active = value; } }

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return owner.GetComponent(type);
		}

		public Component GetComponent(string typeName)
		{
			return owner.GetComponent(typeName);
		}

		public T[] GetComponents<T>()
		{
			return owner.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return owner.GetComponentInChildren<T>();
		}

		public Component GetComponentInChildren(Type type)
		{
			return owner.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return owner.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName)
		{
			owner.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value)
		{
			owner.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}

		public void BroadcastMessage(string methodName)
		{
			owner.BroadcastMessage(methodName);
		}

		public void SendMessageUpwards(string methodName)
		{
			owner.SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object value)
		{
			owner.BroadcastMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled != value)
				{
					isEnabled = value;
					Engine.EnabledChanged(this);
				}
			}
		}
	}

	/// <summary>
	/// Base of the game's scripts; the engine calls Awake, OnEnable, Start, Update, FixedUpdate,
	/// LateUpdate, OnGUI, OnDisable and OnDestroy by name, private or not.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo method = Engine.FindMethod(GetType(), methodName);
			object result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			return StartCoroutine((IEnumerator) result);
		}

		public void StopCoroutine(string methodName)
		{
			Engine.StopCoroutines(this, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.StopCoroutine(routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Engine.StopCoroutine(routine);
		}

		public void Invoke(string methodName, float time)
		{
			Engine.Invoke(this, methodName, time, -1);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvoke(this, methodName);
		}

		public bool IsInvoking()
		{
			return Engine.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component, IEnumerable
	{
		private Transform parentTransform;
		private readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.FirstOrDefault(c => c.name == part && !c.gameObject.destroyed);
				if (current == null)
				{
					return null;
				}
			}
			return current;
		}

		public Transform FindChild(string path)
		{
			return Find(path);
		}

		public void DetachChildren()
		{
			foreach (Transform child in children.ToList())
			{
				child.parent = null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}

		public Vector3 position
		{
			// Scale is taken as the componentwise product of the parents' local scales, which
			// matches Unity's matrix result only where no rotated parent lies under a
			// non-uniformly scaled one.
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				localPosition = parentTransform == null ? value : Vector3.Scale(Inverse(parentTransform.lossyScale), Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position));
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		private static Vector3 Inverse(Vector3 scale)
		{
			return new Vector3(scale.x == 0 ? 0 : 1 / scale.x, scale.y == 0 ? 0 : 1 / scale.y, scale.z == 0 ? 0 : 1 / scale.z);
		}

		/// <summary>
		/// The rotated offset is added to localPosition, so under a parent that is rotated or
		/// scaled the move differs from Unity, which shifts the world position by rotation *
		/// translation.
		/// </summary>
		public void Translate(Vector3 translation)
		{
			localPosition += rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float x, float y, float z)
		{
			Rotate(new Vector3(x, y, z));
		}

		public void Rotate(float x, float y, float z, Space relativeTo)
		{
			if (relativeTo == Space.World)
			{
				rotation = Quaternion.Euler(x, y, z) * rotation;
			}
			else
			{
				Rotate(x, y, z);
			}
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.sqrMagnitude > 0)
			{
				rotation = Quaternion.LookRotation(direction);
			}
		}

		public void LookAt(Transform target)
		{
			LookAt(target.position);
		}

		/// <summary>
		/// Looks at the target, then rolls about the forward axis so that up leans to worldUp.
		/// </summary>
		public void LookAt(Transform target, Vector3 worldUp)
		{
			LookAt(target.position);
			Vector3 look = forward;
			Vector3 wanted = (worldUp - look * Vector3.Dot(worldUp, look)).normalized;
			Vector3 current = up;
			if (wanted.sqrMagnitude > 0)
			{
				float angle = (float) Math.Atan2(Vector3.Dot(Vector3.Cross(current, wanted), look), Vector3.Dot(current, wanted)) * Mathf.Rad2Deg;
				rotation = Quaternion.AngleAxis(angle, look) * rotation;
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * Vector3.Scale(lossyScale, point);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			return Vector3.Scale(Inverse(lossyScale), Quaternion.Inverse(rotation) * (point - position));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}
	}
}
