/*
 * An immutable pair of an asset bundle name and an integer version, both fixed at construction.
 */
using System;

using CalvoTra.UnityCommons.Util;

namespace CalvoTra.DuelingBlades.Config {
	public class AssetBundleInfo {
		public readonly string Name;		
		public readonly int Version;
		
		public AssetBundleInfo(string name, int version) {
			Name = name;
			Version = version;
		}
	}
}
