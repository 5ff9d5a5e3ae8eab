using UnityEngine;
using System;
using System.Collections.Generic;
using CalvoTra.Duelingblades.Network;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;

namespace CalvoTra.DuelingBlades.Player.Settings {
	public class SettingsServiceImpl : SettingsService {
		public IServerConnectionService serverConnectionService; // injected

		/// <summary>
		/// This is a local cache of setting values, keyed by setting. Init must seed it before any
		/// update or read.
		/// </summary>
		public readonly Dictionary<Setting, int> Settings = new Dictionary<Setting, int>();


		/// <summary>
		/// Fills the cache only and sends nothing to the server, so it suits values that came from
		/// the server.
		/// </summary>
		public void SetSettings(CharacterSettingData[] settings) {
			foreach(var setting in settings){
				UpdateSetting(setting);
			}
		}

		/// <summary>
		/// Convenience method to update 1 setting
		/// </summary>
		public void UpdateSetting(Setting setting, byte settingValue){
			CharacterSettingData settingData = new CharacterSettingData(setting, settingValue);
			
			UpdateSetting(settingData);
			
			// Sends a one-element batch right after the local update.
			serverConnectionService.SendSettingsUpdate(new CharacterSettingData[]{settingData});
		}
		
		/// <summary>
		/// This method should be called to update user settings, notice that the communication to
		/// the server happens in batch, so always try to call it once per object that can update many settings
		/// </summary>
		public void UpdateSettings(params CharacterSettingData[] settings){
			foreach (var setting in settings) {
				UpdateSetting(setting);
			}

			// notice that we are calling a method in the connection service to save all settings in the server in a batch manner
			serverConnectionService.SendSettingsUpdate(settings);
		}

		/// <summary>
		/// This method modifies the settings cache with the values given, please notice it has to have
		/// an existing default value for the variable.
		/// </summary>
		private void UpdateSetting(CharacterSettingData setting){
			// An unknown key is logged but still stored, so a missing default does not block the
			// update.
			if(!Settings.Remove(setting.SettingId)){
				Debug.LogError("A setting was attempted to be set that did not have a default/existing value!");
			}
			// set the enum
			Settings[setting.SettingId] = setting.SettingValue;
		}
		
		/// <summary>
		/// The stored int is used as a position in the enum's declared value list, not as the
		/// enum's numeric value. An unseeded setting throws, and a value past the list's length
		/// also throws.
		/// </summary>
		public Enum getSetting(Type type, Setting setting){
			int value = Settings[setting];
			Array arr = Enum.GetValues(type);
			return (Enum)(arr.GetValue(value));
		}

		/// <summary>
		/// These defaults must cover every setting that can be updated or read, otherwise the
		/// updates log errors and the reads throw.
		/// </summary>
		public void Init(){
			// DEFAULT SETTINGS
			Settings[Setting.MAINMENU_TUTORIAL] = 1;
			Settings[Setting.SECOND_CLASS_EQUIP_TUTORIAL] = 2;
			Settings[Setting.SELECT_CLASS_TUTORIAL] = 0;
			Settings[Setting.QUEST_TUTORIAL] = 1;
			Settings[Setting.CLASS_TREE_TUTORIAL] = 1;
			Settings[Setting.BUY_SKILL_TUTORIAL] = 1;
			Settings[Setting.BUY_WEAPON_TUTORIAL] = 1;
			Settings[Setting.CHARACTER_TUTORIAL] = 1;
			Settings[Setting.ITEM_SHOP_TUTORIAL] = 1;
			Settings[Setting.PVP_TUTORIAL] = 1;
			Settings[Setting.ENEMIES_TUTORIAL] = 1;
			Settings[Setting.ALLIES_TUTORIAL] = 1;
			Settings[Setting.CHANGE_CLASS_TUTORIAL] = 1;
		}

	}
}
