/*
 * Holds character settings: bulk set or update from packet data, update one by key with a byte,
 * and read one back as an Enum of a requested type.
 */
using System;
using CalvoTra.DuelingBlades.PlayerCreate.PacketData;
using UnityEngine;

namespace CalvoTra.DuelingBlades.Player.Settings
{
	public interface SettingsService
	{
		void SetSettings(CharacterSettingData[] settings);
		void UpdateSetting(Setting setting, byte settingValue);
	    void UpdateSettings(params CharacterSettingData[] settings);
		Enum getSetting(Type type, Setting setting);
	}
}
