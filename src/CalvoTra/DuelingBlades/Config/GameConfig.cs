/*
 * Parses a config XML, decrypted first when given as bytes, into static tables of named string
 * parameters and asset bundle versions. State is static, so every instance and every static getter
 * shares it. The typed getters parse the stored string on each call. Initialize drops its parser
 * in a finally block, so each instance can load config only once, and OnConfigLoaded is raised
 * afterwards whether parsing worked or not.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CalvoTra.DuelingBlades.Config
{
	public class GameConfig 
	{
		private XMLParser xmlParser;
		
		public static System.Action OnConfigLoaded;
	
		//xml node/attributes
		private string CONFIG_VARIABLE_ELEMENT_NAME = "param";
		private string CONFIG_NODE_ASSETBUNDLE_INFO_NAME = "asset_bundle_versions";
		private string CONFIG_NODE_ASSETBUNDLE_NAME = "asset_bundle";
		private string CONFIG_VALUE_ATTRIBUTE_NAME = "value";
		private string CONFIG_NAME_ATTRIBUTE_NAME = "name";
		private string CONFIG_ASSETBUNDLE_VERSION = "version";

		private static readonly Dictionary<string, string> configVariables = new Dictionary<string, string>();
		private static List<AssetBundleInfo> assetBundleInfos = new List<AssetBundleInfo>();
		private static Dictionary<string, int> AssetbundleVersionMap = new Dictionary<string, int>();


		public GameConfig(XMLParser xmlParser)
		{
			this.xmlParser = xmlParser;
		}


		/// <summary>
		/// Decrypts with the AES helper and the given key, logs how long that took, then passes the
		/// XML text to the string overload.
		/// </summary>
		public void Initialize(byte[] configBytes,string decryptKey)
		{
			Debug.Log("Initializing config");
			float startTime = Time.realtimeSinceStartup;
			string configStringData = EncryptUtil.AESDecryptXML(configBytes,decryptKey);
			float endTime = Time.realtimeSinceStartup - startTime;
			
			Debug.LogWarning("Config decrypt time = " + endTime);
			Initialize(configStringData);
		}

		public void Initialize(string configXmlString)
		{
			float startTime = Time.realtimeSinceStartup;
			try
			{
				string debugLog = "Game Config:";
				XMLElement configElement = xmlParser.Parse(configXmlString);
				foreach (XMLNode configVarNode in configElement.GetChildren(CONFIG_VARIABLE_ELEMENT_NAME))
				{
					XMLAttribute nameAttribute = configVarNode.AttributesMap[CONFIG_NAME_ATTRIBUTE_NAME];
					string variableName = nameAttribute.value;
					XMLAttribute valueAttribute = configVarNode.AttributesMap[CONFIG_VALUE_ATTRIBUTE_NAME];
					string variableValue = valueAttribute.value;
					// A later param with the same name overwrites the earlier value.
					configVariables[variableName] = variableValue;
					debugLog += "\n\t" + variableName + "=" + variableValue;
				}
				Debug.Log(debugLog);
				// The asset bundle section is optional; without it only a note is logged and the
				// tables stay as they were.
				if (configElement.ContainsChild(CONFIG_NODE_ASSETBUNDLE_INFO_NAME))
				{
					XMLElement nodeAssetBundleInfos = configElement.GetChild(CONFIG_NODE_ASSETBUNDLE_INFO_NAME);
					foreach (XMLNode node in nodeAssetBundleInfos.GetChildren(CONFIG_NODE_ASSETBUNDLE_NAME))
					{
						string name = node.AttributesMap[CONFIG_NAME_ATTRIBUTE_NAME].value;
						int version = node.AttributesMap[CONFIG_ASSETBUNDLE_VERSION].IntValue();
						
						// The list keeps every entry, duplicates included, while the map keeps
						// only the last version seen for each name.
						assetBundleInfos.Add(new AssetBundleInfo(name,version));
						AssetbundleVersionMap[name] = version;
					}
				}
				else
				{
					Debug.Log("==== NOTE: Config contained no instances of Asset Bundle Infos for Mobile Usage ====");
				}
	
			}
			catch (Exception e)
			{
				// Errors are logged, not rethrown; params and bundles read before the failure stay
				// stored.
				Debug.LogError("Problem parsing config xml with error: " + e);
			}
			finally
			{
				// Nulling the parser means a second Initialize on this instance throws inside the
				// try, which is then only logged.
				xmlParser = null;
			}
	
			// Raised even when parsing failed, so listeners cannot assume the tables are filled.
			if (OnConfigLoaded != null)
				OnConfigLoaded();
	
			Debug.LogWarning("GameConfig#Initialize " + (Time.realtimeSinceStartup - startTime));
		}

		public static string GetStringParam(string paramName)
		{
			// Only logs; a missing name still throws KeyNotFoundException from the dictionary
			// lookup below.
			LogErrorOnInvalidParamName(paramName);
			return configVariables[paramName];
		}
		
		public static byte GetByteParam(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			return Byte.Parse(configVariables[paramName]);
		}

		public static int GetIntParam(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			return int.Parse(configVariables[paramName]);
		}
		
		public static long GetLongParam(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			return long.Parse(configVariables[paramName]);
		}
		
		public static float GetFloatParam(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			// Invariant culture makes "0.5" parse the same whatever the device locale.
			return float.Parse(configVariables[paramName], System.Globalization.CultureInfo.InvariantCulture);
		}

		public static T GetEnumParam<T>(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			// The third argument makes the enum match case-insensitive.
			return (T)Enum.Parse(typeof(T), configVariables[paramName], true);
		}
		
		public static bool GetBoolParam(string paramName)
		{
			LogErrorOnInvalidParamName(paramName);
			return Boolean.Parse(configVariables[paramName]);
		}

		public static List<AssetBundleInfo> GetAssetBundleInfos()
		{
			return assetBundleInfos;
		}

		public static int GetAssetBundleVersion(string name)
		{
			// Throws KeyNotFoundException for a bundle name not in the config.
			return AssetbundleVersionMap[name];
		}

		private static void LogErrorOnInvalidParamName(string paramName)
		{
			if (!configVariables.ContainsKey(paramName))
			{
				Debug.LogError("Attempted to get param name that does not exist: " + paramName);
			}
		}

	}
}
