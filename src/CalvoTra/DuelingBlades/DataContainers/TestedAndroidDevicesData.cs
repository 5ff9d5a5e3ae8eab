/*
 * Provides the list of per-device settings for Android devices recorded as tested.
 */
using System.Collections.Generic;
using CalvoTra.DuelingBlades.Misc;
using CalvoTra.UnityCommons.XML;

namespace CalvoTra.DuelingBlades.DataContainers
{
	public interface TestedAndroidDevicesData
	{
		List<TestedDeviceSetting> TestedAndroidDeviceSettings { get; }
	}
}
