/*
 * Exposes the plugin version both as a display string and as an integer.
 */
namespace GooglePlayGames
{
	using UnityEngine;

	public class PluginVersion {
		public const string VersionString = "0.8.00";
		public const int VersionInt = 2048;
	}
}
