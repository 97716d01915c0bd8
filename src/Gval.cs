/*
 * Holds static references to the scene's key components, which they fill in their own Awake
 * methods, and the enums shared across the game.
 */
using UnityEngine;

public static class Gval
{
	public static Transform player;
	public static PlayerController playerController;
	public static MainController mainContScript;
	public static MainCameraScript mainCamScript;
	public static LevelController levelController;

	public delegate void movementRespond(MOVEMENTRESPONSE resp);

	/// <summary>
	/// Unity stores enum fields as numbers. Inserting or reordering members would change which type
	/// every saved asset refers to.
	/// </summary>
	public enum GLOBALTYPE
	{
		None = 0,
		Rabbit,
		Hunter,
		ForestFox,
		ForestBadger,
		WildWestCoyote,
		WildWestArmadillo,
		ArcticWolf,
		ArcticPenguin,
		BoostMagnet,
		BoostShield
	}

	public enum GLOBALTYPE_FLAG { Player, GeneralBoost }

	public enum CHALLENGETYPE
	{
		NONE,
		CollectKoin,
		ComboCount,
		DefeatForestBoss,
		DefeatDesertBoss,
		DefeatArcticBoss,
		DestroyHunterBase,
		HitEnemies,
		UnlockCharacter,
		UnlockBoost,
		UpgradeBoost
	}

	public enum BOOSTTYPE { NONE, NORMALBOOST, GENERALBOOST, ACCESSORY }

	public enum POWERUPS { NONE, MAGNET, SHIELD }

	public enum MENUPANEL { ShopPanel, SkipGoalPanel, ClientEventPanel, CreditsPanel, UnlockPanel, BoostPanel, GameOverPanel }

	public enum BOSSLEVELTYPE { None, ForestBoss }

	/// <summary>
	/// Some names share a value: DAILYEVENT and DAILY_CLIENT_EVENT are both 4, and
	/// FREE_CHARACTER_UPGRADE and FREE_UPGRADE are both 5, so either name of a pair compares equal
	/// to the other.
	/// </summary>
	public enum CLIENTSIDEEVENTS
	{
		STARTER_PACK = 3,
		DAILYEVENT = 4,
		DAILY_CLIENT_EVENT = 4,
		FREE_CHARACTER_UPGRADE = 5,
		FREE_UPGRADE = 5,
		EVENT_PACK_1 = 7,
		EVENT_PACK_2 = 8
	}

	public enum DAILYEVENTTYPES { DET_CRASHTIMED, DET_INFINITEBOOST, DET_MINIHUNTERS, DET_MIXEDMATCH, DET_SPEEDRUN }

	public enum DEATHEFFECTTYPE { NONE }

	public enum KILLTYPE { NONE }

	public enum MOVEMENTRESPONSE { NONE, PATHFOLLOWING }

	public enum ADSUITYPE { FREE_UPGRADE }
}
