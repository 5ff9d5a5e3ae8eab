// Stand-in for the PlayMaker plug-in (HutongGames.PlayMaker: Fsm, FsmEvent, FsmVariables and the
// Fsm* variables; PlayMakerFSM, PlayMakerGlobals). Not PlayMaker; only the members the game calls.
// No state-machine assets exist here: variables are kept by name (made on first look-up, as the
// asset would have declared them), and an event sent to an Fsm is recorded as its LastEvent and
// handed to EventReceived when something has registered there.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A named event; one instance per name.
	/// </summary>
	public class FsmEvent
	{
		private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		private FsmEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		internal static FsmEvent Get(string name)
		{
			lock (events)
			{
				FsmEvent fsmEvent;
				if (!events.TryGetValue(name, out fsmEvent))
				{
					fsmEvent = new FsmEvent(name);
					events[name] = fsmEvent;
				}
				return fsmEvent;
			}
		}
	}

	public class FsmState
	{
		public string Name { get; set; }
	}

	public abstract class NamedVariable
	{
		public string Name { get; set; }

		/// <summary>
		/// A variable of its own with the same name and value, for a copied state machine.
		/// </summary>
		internal NamedVariable Copy()
		{
			return (NamedVariable) MemberwiseClone();
		}
	}

	public class FsmFloat : NamedVariable
	{
		public float Value { get; set; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value { get; set; }
	}

	public class FsmBool : NamedVariable
	{
		public bool Value { get; set; }
	}

	public class FsmString : NamedVariable
	{
		public string Value { get; set; }
	}

	public class FsmGameObject : NamedVariable
	{
		public GameObject Value { get; set; }
	}

	public class FsmRect : NamedVariable
	{
		public Rect Value { get; set; }
	}

	public class FsmColor : NamedVariable
	{
		public Color Value { get; set; }
	}

	public class FsmVector3 : NamedVariable
	{
		public Vector3 Value { get; set; }
	}

	/// <summary>
	/// Which game object an action works on.
	/// </summary>
	public class FsmOwnerDefault
	{
		public FsmGameObject GameObject { get; set; }
	}

	/// <summary>
	/// Where an event goes: a game object, optionally with its children.
	/// </summary>
	public class FsmEventTarget
	{
		public FsmOwnerDefault gameObject;
		public bool sendToChildren;
	}

	/// <summary>
	/// Variables by type and name; a name looked up for the first time is made with its default
	/// value and kept.
	/// </summary>
	public class FsmVariables
	{
		private readonly Dictionary<KeyValuePair<Type, string>, NamedVariable> variables = new Dictionary<KeyValuePair<Type, string>, NamedVariable>();

		private T Get<T>(string name) where T : NamedVariable, new()
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(typeof(T), name);
			NamedVariable variable;
			if (!variables.TryGetValue(key, out variable))
			{
				variable = new T { Name = name };
				variables[key] = variable;
			}
			return (T) variable;
		}

		internal FsmVariables Copy()
		{
			FsmVariables copy = new FsmVariables();
			foreach (KeyValuePair<KeyValuePair<Type, string>, NamedVariable> entry in variables)
			{
				copy.variables[entry.Key] = entry.Value.Copy();
			}
			return copy;
		}

		public FsmFloat GetFsmFloat(string name)
		{
			return Get<FsmFloat>(name);
		}

		public FsmInt GetFsmInt(string name)
		{
			return Get<FsmInt>(name);
		}

		public FsmBool GetFsmBool(string name)
		{
			return Get<FsmBool>(name);
		}

		public FsmString GetFsmString(string name)
		{
			return Get<FsmString>(name);
		}

		public FsmGameObject GetFsmGameObject(string name)
		{
			return Get<FsmGameObject>(name);
		}

		public FsmRect GetFsmRect(string name)
		{
			return Get<FsmRect>(name);
		}

		public FsmColor GetFsmColor(string name)
		{
			return Get<FsmColor>(name);
		}

		public FsmVector3 GetFsmVector3(string name)
		{
			return Get<FsmVector3>(name);
		}
	}

	/// <summary>
	/// The state machine of one PlayMakerFSM: its variables, the events sent to it and its
	/// active state (none, as no states are loaded here).
	/// </summary>
	public class Fsm
	{
		internal Fsm(PlayMakerFSM owner, FsmVariables variables)
		{
			Owner = owner;
			Variables = variables;
		}

		internal PlayMakerFSM Owner { get; private set; }

		public FsmVariables Variables { get; private set; }

		public FsmState ActiveState { get; private set; }

		/// <summary>
		/// The last event sent to this machine, null before any.
		/// </summary>
		public FsmEvent LastEvent { get; private set; }

		/// <summary>
		/// Called with each event sent to this machine, in place of the transitions an asset
		/// would define.
		/// </summary>
		public Action<FsmEvent> EventReceived;

		public FsmEvent GetEvent(string eventName)
		{
			return FsmEvent.Get(eventName);
		}

		public void Event(string eventName)
		{
			FsmEvent fsmEvent = FsmEvent.Get(eventName);
			LastEvent = fsmEvent;
			if (EventReceived != null)
			{
				EventReceived(fsmEvent);
			}
		}

		public void BroadcastEvent(string eventName)
		{
			BroadcastEvent(eventName, false);
		}

		/// <summary>
		/// Sends the event to every machine in the scene, this one too unless excludeSelf.
		/// </summary>
		public void BroadcastEvent(string eventName, bool excludeSelf)
		{
			foreach (PlayMakerFSM fsm in PlayMakerFSM.All())
			{
				if (!excludeSelf || fsm != Owner)
				{
					fsm.Fsm.Event(eventName);
				}
			}
		}

		public void Stop()
		{
			ActiveState = null;
		}

		public FsmFloat GetFsmFloat(string name)
		{
			return Variables.GetFsmFloat(name);
		}

		public FsmInt GetFsmInt(string name)
		{
			return Variables.GetFsmInt(name);
		}

		public FsmBool GetFsmBool(string name)
		{
			return Variables.GetFsmBool(name);
		}

		public FsmGameObject GetFsmGameObject(string name)
		{
			return Variables.GetFsmGameObject(name);
		}

		public FsmVector3 GetFsmVector3(string name)
		{
			return Variables.GetFsmVector3(name);
		}
	}
}

/// <summary>
/// A PlayMaker state machine on a game object. A copy made by Instantiate gets its own machine
/// with a copy of the variables, as Unity copies serialized data.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	private HutongGames.PlayMaker.Fsm fsm;

	public HutongGames.PlayMaker.Fsm Fsm
	{
		get
		{
			if (fsm == null)
			{
				fsm = new HutongGames.PlayMaker.Fsm(this, new HutongGames.PlayMaker.FsmVariables());
			}
			else if (fsm.Owner != this)
			{
				fsm = new HutongGames.PlayMaker.Fsm(this, fsm.Variables.Copy());
			}
			return fsm;
		}
	}

	public HutongGames.PlayMaker.FsmVariables FsmVariables
	{
		get { return Fsm.Variables; }
	}

	internal static PlayMakerFSM[] All()
	{
		return System.Array.ConvertAll(FindObjectsOfType(typeof(PlayMakerFSM)), o => (PlayMakerFSM) o);
	}

	/// <summary>
	/// Sends the event to every machine in the scene.
	/// </summary>
	public static void BroadcastEvent(string eventName)
	{
		foreach (PlayMakerFSM fsm in All())
		{
			fsm.Fsm.Event(eventName);
		}
	}
}

/// <summary>
/// The global variables shared by all machines.
/// </summary>
public class PlayMakerGlobals
{
	private static PlayMakerGlobals instance;

	private readonly HutongGames.PlayMaker.FsmVariables variables = new HutongGames.PlayMaker.FsmVariables();

	public static PlayMakerGlobals Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new PlayMakerGlobals();
			}
			return instance;
		}
	}

	public HutongGames.PlayMaker.FsmVariables Variables
	{
		get { return variables; }
	}
}
