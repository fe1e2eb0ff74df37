using UnityEngine;

/// <summary>
/// The session state shared by every script: account, claims, free spins, lock time, frenzy and the
/// meteorite event. One lazy instance, as ChancesTable has.
/// </summary>
public class GameProperties {

	public static GameProperties _instance;

	public string userEmail = string.Empty;
	public string deviceID = SystemInfo.deviceUniqueIdentifier;
	public string referalCode = string.Empty;
	public string referalCodeFriend = string.Empty;
	public string facebookLink = string.Empty;
	public string meteoriteServerID = string.Empty;

	public int claims = 3;
	public int freeSpins = 3;
	public int meteoriteHP;

	public float timeUntilUnlock;
	public float meteoriteTime;
	public float frenzyBar;

	public bool isBlacklisted;
	public bool meteoriteState;
	public bool inFrenzyMode;

	public static GameProperties instance {
		get {
			if(_instance == null)
				_instance = new GameProperties();
			return _instance;
		}
	}
}
