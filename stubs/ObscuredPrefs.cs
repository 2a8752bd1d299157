// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: saved values kept in memory apart from PlayerPrefs, with no encryption.
using System.Collections.Generic;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		
		static T Get<T>(string key, T unset)
		{
			object value;
			return prefs.TryGetValue(key, out value) && value is T ? (T)value : unset;
		}
		
		public static int GetInt(string key)
		{
			return Get(key, 0);
		}
		
		public static float GetFloat(string key)
		{
			return Get(key, 0f);
		}
		
		public static string GetString(string key)
		{
			return Get(key, "");
		}
		
		public static void SetInt(string key, int value)
		{
			prefs[key] = value;
		}
		
		public static void SetFloat(string key, float value)
		{
			prefs[key] = value;
		}
		
		public static void DeleteAll()
		{
			prefs.Clear();
		}
	}
}
