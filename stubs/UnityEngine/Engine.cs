// Stand-in for the Unity engine's player loop: it creates components, calls their messages by
// name, runs coroutines and invokes frame by frame. Not Unity; the example and tests drive it
// with Engine.Step / Engine.RunUntil.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private class Routine
		{
			public MonoBehaviour owner;
			public Coroutine handle;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public object waitingOn;
			public float resumeAt;
		}

		private class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
			public float repeat;
		}

		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Routine> routines = new List<Routine>();
		private static readonly List<Invocation> invocations = new List<Invocation>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly Queue<System.Action> mainThreadActions = new Queue<System.Action>();

		internal static object Create(Type type)
		{
			return Activator.CreateInstance(type, true);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo method = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
				if (method != null)
				{
					return method;
				}
			}
			return null;
		}

		private static object Call(MonoBehaviour behaviour, string name, object value, bool passValue)
		{
			MethodInfo method = FindMethod(behaviour.GetType(), name);
			if (method == null)
			{
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { passValue ? value : null };
			try
			{
				return method.Invoke(behaviour, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		/// <summary>
		/// Calls the named method on every script of the object; false when none has it.
		/// </summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (behaviour.destroyed || FindMethod(behaviour.GetType(), name) == null)
				{
					continue;
				}
				received = true;
				object result = Call(behaviour, name, value, true);
				if (result is IEnumerator)
				{
					StartCoroutine(behaviour, (IEnumerator) result);
				}
			}
			return received;
		}

		internal static void ComponentAdded(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour == null)
			{
				return;
			}
			behaviours.Add(behaviour);
			if (component.gameObject.activeInHierarchy)
			{
				Wake(behaviour);
			}
		}

		private static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awoken)
			{
				behaviour.awoken = true;
				Call(behaviour, "Awake", null, false);
			}
			if (behaviour.enabled && !behaviour.destroyed)
			{
				Call(behaviour, "OnEnable", null, false);
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.activeInHierarchy == wasActive)
			{
				return;
			}
			foreach (GameObject each in go.Descendants(true).ToList())
			{
				foreach (MonoBehaviour behaviour in each.components.OfType<MonoBehaviour>().ToList())
				{
					if (go.activeInHierarchy && each.activeInHierarchy)
					{
						Wake(behaviour);
					}
					else if (!go.activeInHierarchy && behaviour.awoken && behaviour.enabled)
					{
						Call(behaviour, "OnDisable", null, false);
						routines.RemoveAll(r => r.owner == behaviour);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour)
		{
			MonoBehaviour script = behaviour as MonoBehaviour;
			if (script == null || !script.awoken || !script.gameObject.activeInHierarchy)
			{
				return;
			}
			Call(script, script.enabled ? "OnEnable" : "OnDisable", null, false);
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !toDestroy.Contains(obj))
			{
				toDestroy.Add(obj);
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform)
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component component in go.components.ToList())
				{
					DestroyNow(component);
				}
				go.destroyed = true;
				go.transform.parent = null;
				GameObject.Unregister(go);
				return;
			}
			MonoBehaviour behaviour = obj as MonoBehaviour;
			if (behaviour != null)
			{
				if (behaviour.awoken)
				{
					if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
					{
						Call(behaviour, "OnDisable", null, false);
					}
					Call(behaviour, "OnDestroy", null, false);
				}
				behaviours.Remove(behaviour);
				routines.RemoveAll(r => r.owner == behaviour);
				invocations.RemoveAll(i => i.owner == behaviour);
			}
			Component destroyedComponent = obj as Component;
			if (destroyedComponent != null && !(destroyedComponent is Transform))
			{
				destroyedComponent.gameObject.components.Remove(destroyedComponent);
			}
			obj.destroyed = true;
		}

		internal static Object Instantiate(Object original)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Material material = original as Material;
			if (material != null)
			{
				return new Material(material) { name = material.name + "(Clone)" };
			}
			GameObject go = original as GameObject;
			if (go == null)
			{
				Component component = (Component) original;
				GameObject copy = Clone(component.gameObject, null);
				return copy.components[component.gameObject.components.IndexOf(component)];
			}
			return Clone(go, null);
		}

		private static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.parent = parent;
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.SetActive(original.activeSelfValue);
			foreach (Component component in original.components.Where(c => !(c is Transform)))
			{
				// The copy is shallow, so clones share lists and other reference fields with the
				// original, unlike Unity, which copies serialized fields and remaps references
				// within the cloned hierarchy.
				Component clone = (Component) MemberwiseCloneOf(component);
				clone.attach(copy);
				if (clone is MonoBehaviour)
				{
					((MonoBehaviour) clone).awoken = false;
					((MonoBehaviour) clone).started = false;
				}
				copy.components.Add(clone);
			}
			foreach (Transform child in original.transform)
			{
				Clone(child.gameObject, copy.transform);
			}
			if (parent == null)
			{
				foreach (Component component in copy.GetComponentsInChildren<Component>(true))
				{
					ComponentAdded(component);
				}
			}
			return copy;
		}

		private static object MemberwiseCloneOf(object obj)
		{
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", AnyInstance);
			return clone.Invoke(obj, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator enumerator)
		{
			Routine routine = new Routine { owner = owner, handle = new Coroutine() };
			routine.stack.Push(enumerator);
			routines.Add(routine);
			Advance(routine);
			return routine.handle;
		}

		internal static void StopCoroutine(IEnumerator enumerator)
		{
			foreach (Routine routine in routines.Where(r => r.stack.Contains(enumerator)).ToList())
			{
				Finish(routine);
			}
		}

		internal static void StopCoroutine(Coroutine handle)
		{
			foreach (Routine routine in routines.Where(r => r.handle == handle).ToList())
			{
				Finish(routine);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Routine routine in routines.Where(r => r.owner == owner).ToList())
			{
				if (methodName == null || routine.stack.Last().GetType().Name.Contains("<" + methodName + ">"))
				{
					Finish(routine);
				}
			}
		}

		private static void Finish(Routine routine)
		{
			routines.Remove(routine);
			routine.handle.done = true;
		}

		private static bool Waiting(Routine routine)
		{
			object wait = routine.waitingOn;
			if (wait is WaitForSeconds)
			{
				return Time.time < routine.resumeAt;
			}
			if (wait is WWW)
			{
				return !((WWW) wait).isDone;
			}
			if (wait is AsyncOperation)
			{
				return !((AsyncOperation) wait).isDone;
			}
			if (wait is Coroutine)
			{
				return !((Coroutine) wait).done;
			}
			// WaitForEndOfFrame, WaitForFixedUpdate and any other value resume at the next frame's
			// coroutine pass, unlike Unity, which resumes WaitForEndOfFrame at the end of the same
			// frame and WaitForFixedUpdate after the next FixedUpdate.
			return false;
		}

		/// <summary>
		/// Runs the routine up to its next yield.
		/// </summary>
		private static void Advance(Routine routine)
		{
			while (routine.stack.Count > 0)
			{
				IEnumerator top = routine.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(routine);
					return;
				}
				if (!more)
				{
					routine.stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					routine.stack.Push((IEnumerator) current);
					continue;
				}
				routine.waitingOn = current;
				if (current is WaitForSeconds)
				{
					routine.resumeAt = Time.time + ((WaitForSeconds) current).seconds;
				}
				return;
			}
			Finish(routine);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invocations.Add(new Invocation { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invocations.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invocations.Any(i => i.owner == owner && (method == null || i.method == method));
		}

		/// <summary>
		/// Queues work from another thread to run at the start of the next frame.
		/// </summary>
		public static void RunOnMainThread(System.Action action)
		{
			lock (mainThreadActions)
			{
				mainThreadActions.Enqueue(action);
			}
		}

		private static bool Live(MonoBehaviour behaviour)
		{
			return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// One frame: Start for new scripts, FixedUpdate, Update, coroutines and invokes, LateUpdate,
		/// OnGUI, then the destroys asked for during the frame.
		/// </summary>
		public static void Step()
		{
			Time.BeginFrame();
			lock (mainThreadActions)
			{
				while (mainThreadActions.Count > 0)
				{
					mainThreadActions.Dequeue()();
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (Live(behaviour) && !behaviour.started)
				{
					behaviour.started = true;
					object result = Call(behaviour, "Start", null, false);
					if (result is IEnumerator)
					{
						StartCoroutine(behaviour, (IEnumerator) result);
					}
				}
			}
			// FixedUpdate runs exactly once per Step, unlike Unity, which runs it zero or more
			// times per frame on a fixed timestep.
			RunAll("FixedUpdate");
			RunAll("Update");
			foreach (Routine routine in routines.ToList())
			{
				if (routines.Contains(routine) && !Waiting(routine))
				{
					Advance(routine);
				}
			}
			foreach (Invocation invocation in invocations.ToList())
			{
				if (invocations.Contains(invocation) && Time.time >= invocation.at)
				{
					if (invocation.repeat < 0)
					{
						invocations.Remove(invocation);
					}
					else
					{
						invocation.at += Math.Max(invocation.repeat, 0.0001f);
					}
					Call(invocation.owner, invocation.method, null, false);
				}
			}
			RunAll("LateUpdate");
			RunAll("OnGUI");
			Input.EndFrame();
			foreach (Object obj in toDestroy.ToList())
			{
				DestroyNow(obj);
			}
			toDestroy.Clear();
		}

		private static void RunAll(string message)
		{
			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (Live(behaviour) && behaviour.started)
				{
					Call(behaviour, message, null, false);
				}
			}
		}

		/// <summary>
		/// Runs frames, sleeping frameMillis between them, until the condition holds or the time is
		/// up; returns whether it held.
		/// </summary>
		public static bool RunUntil(Func<bool> condition, float seconds, int frameMillis = 5)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (DateTime.UtcNow < end)
			{
				Step();
				if (condition())
				{
					return true;
				}
				System.Threading.Thread.Sleep(frameMillis);
			}
			return false;
		}

		/// <summary>
		/// Destroys the objects not kept by DontDestroyOnLoad and tells the rest the level loaded.
		/// </summary>
		internal static void LoadLevel(string levelName, int levelIndex)
		{
			foreach (GameObject go in GameObject.All())
			{
				if (go.transform.parent == null && !go.persistent)
				{
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = levelName;
			Application.loadedLevel = levelIndex;
			Time.LevelLoaded();
			foreach (MonoBehaviour behaviour in behaviours.ToList())
			{
				if (Live(behaviour))
				{
					Call(behaviour, "OnLevelWasLoaded", levelIndex, true);
				}
			}
		}

		/// <summary>
		/// Forgets every object, script, coroutine and invoke, as a fresh start of the player.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.All())
			{
				go.destroyed = true;
				GameObject.Unregister(go);
			}
			behaviours.Clear();
			routines.Clear();
			invocations.Clear();
			toDestroy.Clear();
			PlayerPrefs.DeleteAll();
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal bool done;
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
