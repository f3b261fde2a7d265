/*
 * Holds plain player profile and settings fields with defaults: a new player on Ftue step 1,
 * facebookID "0", empty profile strings, and music and sound effects both on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerData {
	public long lastPlayedTimestamp;
	public List<int> localReminderNotificationId {
		get;
		set;
	}

	public bool isFtueComplete;
	public bool isNewPlayer = true;

	public string facebookID = "0";
	public string facebookName = string.Empty;
	public string facebookPicture = string.Empty;
	public string facebookGender = string.Empty;

	public bool settingBGM = true;
	public bool settingSFX = true;

	public int currentFtueStep = 1;

}
