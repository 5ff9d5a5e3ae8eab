// Stand-in for the Unity engine's platform services: Debug (to the console), Time, PlayerPrefs
// (kept in a file), Application, Resources (text assets from Assets/Resources), WWW (file:// and
// loopback http://), AsyncOperation. Not Unity; only the members the game calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer,
		WindowsEditor, IPhonePlayer, Android, LinuxPlayer
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Debug
	{
		public static void Log(object message)
		{
			Write(LogType.Log, message);
		}

		/// <summary>
		/// The context is ignored, while Unity uses it to select the object in the editor.
		/// </summary>
		public static void Log(object message, Object context)
		{
			Write(LogType.Log, message);
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, message);
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, message);
		}

		public static void LogException(Exception exception)
		{
			Write(LogType.Exception, exception);
		}

		/// <summary>
		/// Draws nothing here, while Unity draws the ray in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		private static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (typeof(Debug))
			{
				Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
			}
			Application.LogCallback callback = Application.logCallback;
			if (callback != null)
			{
				callback(text, type == LogType.Exception ? ((Exception) message).StackTrace : "", type);
			}
		}
	}

	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static float frameTime;
		private static float levelLoadTime;

		/// <summary>
		/// timeScale is never applied, so time and deltaTime follow real time, while Unity scales
		/// both by Time.timeScale.
		/// </summary>
		public static float time { get { return frameTime; } }
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get { return (float) clock.Elapsed.TotalSeconds; } }
		public static float timeSinceLevelLoad { get { return frameTime - levelLoadTime; } }

		internal static void BeginFrame()
		{
			float now = realtimeSinceStartup;
			deltaTime = now - frameTime;
			frameTime = now;
		}

		internal static void LevelLoaded()
		{
			levelLoadTime = frameTime;
		}
	}

	/// <summary>
	/// Kept in the file "prefs" in Application.persistentDataPath, as the engine keeps them on
	/// Linux: read back at the first call, written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> stored;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs"); } }

		private static Dictionary<string, object> values
		{
			get
			{
				if (stored == null)
				{
					stored = new Dictionary<string, object>();
					foreach (XElement pref in File.Exists(FilePath) ? XElement.Load(FilePath).Elements("pref") : new XElement[0])
					{
						string type = (string) pref.Attribute("type");
						stored[(string) pref.Attribute("name")] = type == "int" ? (int) pref : type == "float" ? (float) pref : (object) pref.Value;
					}
				}
				return stored;
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			new XElement("unity_prefs", values.Select(v => new XElement("pref", new XAttribute("name", v.Key),
				new XAttribute("type", v.Value is int ? "int" : v.Value is float ? "float" : "string"), v.Value))).Save(FilePath);
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int) v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float) v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string) v : defaultValue; }
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback logCallback;

		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string dataPath = "Assets";
		public static string persistentDataPath = Path.GetTempPath();
		public static string srcValue = "";
		public static bool isEditor;
		public static bool isPlaying = true;
		public static int targetFrameRate = -1;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string loadedLevelName = "";
		public static int loadedLevel;

		/// <summary>
		/// The level names in build order, as Application.LoadLevel(int) counts them.
		/// </summary>
		public static List<string> levels = new List<string>();

		/// <summary>
		/// The JavaScript the game asked the web page to run, newest last.
		/// </summary>
		public static readonly List<string> externalCalls = new List<string>();

		public static bool quitRequested;

		public static void RegisterLogCallback(LogCallback callback)
		{
			logCallback = callback;
		}

		/// <summary>
		/// The script is only recorded here, not run as in Unity's web player, where the page
		/// evaluates it.
		/// </summary>
		public static void ExternalEval(string script)
		{
			externalCalls.Add(script);
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			externalCalls.Add(functionName + "(" + string.Join(",", args) + ")");
		}

		/// <summary>
		/// Only sets a flag here, while Unity shuts the player down.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
		}

		public static void LoadLevel(string name)
		{
			Engine.LoadLevel(name, levels.IndexOf(name));
		}

		public static void LoadLevel(int index)
		{
			Engine.LoadLevel(index < levels.Count ? levels[index] : index.ToString(), index);
		}

		/// <summary>
		/// Loads on the next frame; the operation is done once the level is loaded.
		/// </summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Engine.RunOnMainThread(() =>
			{
				LoadLevel(name);
				operation.isDone = true;
				operation.progress = 1f;
			});
			return operation;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public class TextAsset : Object
	{
		private readonly string content;
		private readonly byte[] data;

		public TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
			content = System.Text.Encoding.UTF8.GetString(data);
		}

		public string text { get { return content; } }
		public byte[] bytes { get { return data; } }
	}

	public static class Resources
	{
		/// <summary>
		/// A text asset from Application.dataPath/Resources, by path without extension; null where
		/// nothing is there.
		/// </summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(TextAsset));
		}

		public static Object Load(string path, Type type)
		{
			// Any type but TextAsset gives null here, while Unity loads assets of any type.
			if (!typeof(TextAsset).IsAssignableFrom(type))
			{
				return null;
			}
			string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? "");
			string fileName = Path.GetFileName(path);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder))
			{
				if (Path.GetFileNameWithoutExtension(file) == fileName && Path.GetExtension(file) != "")
				{
					return new TextAsset(fileName, File.ReadAllBytes(file));
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// Nothing is freed here, while Unity unloads unused assets in the background.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true, progress = 1f };
		}

		/// <summary>
		/// Empty here, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset)
		{
		}
	}

	/// <summary>
	/// Fetches a file:// or http:// address in the background; isDone once it has the answer.
	/// </summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient http = new HttpClient();
		private volatile bool done;
		private byte[] data = new byte[0];

		public WWW(string url)
		{
			this.url = url;
			Task.Run(() => Fetch());
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>
		/// Jumps from 0 to 1 here, while Unity reports progress as the download goes.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		public string error { get; private set; }
		public byte[] bytes { get { return data; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

		private AssetBundle bundle;

		/// <summary>
		/// The downloaded asset bundle (see AssetBundle for the placeholder format); null until done
		/// or when the download failed.
		/// </summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && done && error == null)
				{
					bundle = new AssetBundle(data);
				}
				return bundle;
			}
		}

		/// <summary>
		/// The downloaded image as a texture of its size (PNG), else Unity's 8x8 stand-in image.
		/// </summary>
		public Texture2D texture { get { return Texture2D.FromImageData(data); } }

		/// <summary>
		/// No cache here: always downloads.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		private void Fetch()
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					data = File.ReadAllBytes(url.Substring("file://".Length));
				}
				else
				{
					data = http.GetByteArrayAsync(url).Result;
				}
			}
			catch (Exception e)
			{
				error = e.GetBaseException().Message;
			}
			done = true;
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}

		/// <summary>
		/// Empty here, while Unity's Dispose aborts a running download and frees it.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
