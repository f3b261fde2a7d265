// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt, ObscuredBool and ObscuredPrefs: plain
// values (nothing is masked in memory) and prefs stored through PlayerPrefs without encryption.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	[Serializable]
	public struct ObscuredInt {
		public int value;
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static implicit operator int(ObscuredInt o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredBool {
		public bool value;
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { value = v }; }
		public static implicit operator bool(ObscuredBool o) { return o.value; }
		public override string ToString() { return value.ToString(); }
	}

	public static class ObscuredPrefs {
		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public static int GetInt(string key) { return PlayerPrefs.GetInt(key); }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key) { return PlayerPrefs.GetInt(key) == 1; }
	}
}
