// Stands in for the anti-cheat plug-in's ObscuredPrefs: hands on to PlayerPrefs, stored plainly (bools as 0/1).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}
