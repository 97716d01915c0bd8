using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Feature switches (set in the inspector) and the user and device key-values, read from
/// DatabaseEscape by loadSettings() and written back through its job queue.
/// </summary>
public class Settings : MonoBehaviour {

	[System.Serializable]
	public class Features {
		public bool network;
		public bool inAppBilling;
		public bool autoLinkGooglePlay;
	}

	public static Settings instance;

	public Features features = new Features();

	/// <summary>0 or 1: no server account yet.</summary>
	[System.NonSerialized]
	public int currentUserID;

	private Dictionary<DatabaseEscape.KeyValueUser, string> user = new Dictionary<DatabaseEscape.KeyValueUser, string>();
	private Dictionary<DatabaseEscape.KeyValueDevice, string> device = new Dictionary<DatabaseEscape.KeyValueDevice, string>();

	void Awake(){
		instance = this;
	}

	/// <summary>Takes the values DatabaseEscape read at startup (call once startupDone is set).</summary>
	public void loadSettings(){
		user = new Dictionary<DatabaseEscape.KeyValueUser, string>(DatabaseEscape.instance.settingsUser);
		device = new Dictionary<DatabaseEscape.KeyValueDevice, string>(DatabaseEscape.instance.settingsDevice);
		int.TryParse(getSettingUser(DatabaseEscape.KeyValueUser.userID), NumberStyles.Integer, CultureInfo.InvariantCulture, out currentUserID);
	}

	/// <summary>null when unset.</summary>
	public static string getSettingUser(DatabaseEscape.KeyValueUser key){
		string value;
		instance.user.TryGetValue(key, out value);
		return value;
	}

	/// <summary>In memory only; saveSettingsUserAsync writes it.</summary>
	public static void setSettingUser(DatabaseEscape.KeyValueUser key, string value){
		instance.user[key] = value;
	}

	public static string getSettingDevice(DatabaseEscape.KeyValueDevice key){
		string value;
		instance.device.TryGetValue(key, out value);
		return value;
	}

	/// <summary>Sets and writes the value at once.</summary>
	public static void setSettingDevice(DatabaseEscape.KeyValueDevice key, string value){
		instance.device[key] = value;
		List<List<object>> rows = new List<List<object>> { new List<object> { key.ToString(), value } };
		DatabaseEscape.instance.executeAsync(DatabaseEscape.instance.saveRows("INSERT OR REPLACE INTO device_settings(key, value) VALUES(?, ?)", rows));
	}

	/// <summary>Writes every user key-value, with the current ScoreCounter values and user id, in one transaction.</summary>
	public static void saveSettingsUserAsync(){
		if(ScoreCounter.instance != null){
			ScoreCounter.instance.storeValues();
		}
		setSettingUser(DatabaseEscape.KeyValueUser.userID, instance.currentUserID.ToString(CultureInfo.InvariantCulture));
		List<List<object>> rows = new List<List<object>>();
		foreach(KeyValuePair<DatabaseEscape.KeyValueUser, string> kv in instance.user){
			rows.Add(new List<object> { kv.Key.ToString(), kv.Value });
		}
		DatabaseEscape.instance.executeAsync(DatabaseEscape.instance.saveRows("INSERT OR REPLACE INTO user_settings(key, value) VALUES(?, ?)", rows));
	}
}
