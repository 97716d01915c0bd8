using UnityEngine;

/// <summary>
/// The game's shared state: mode, chosen theme, level, character and boosts, and the store.
/// </summary>
public class GlobalController : MonoBehaviour
{
	public enum GAMEMODE { GAMEMODE_NORMAL, GAMEMODE_EVENT, GAMEMODE_DEFENCE, GAMEMODE_NIGHT, GAMEMODE_MULTIPLAYER_BATTLE }

	public static GlobalController instance;
	public static GAMEMODE currentGameMode;
	public static int currentThemeIndexValue;
	public static int currentLevelIndexValue;
	public static CharacterInfoAsset selectedCharacter;
	public static BoostInfo.Boost currentCharacterBoost;
	public static BoostInfo.Boost currentGeneralBoost;
	public static Prime31.InAppPurchase inAppPurchase;
	public static Transform activeCamera;
	public static CameraShaker activeCameraShaker;

	// The ad agent's object; null while ads are not set up.
	public GameObject supersonic;

	void Awake()
	{
		instance = this;
		inAppPurchase = GetComponent<Prime31.InAppPurchase>();
	}
}
