/*
 * Loads the game's data assets from Resources in Awake and answers lookups over them: characters
 * by type, boosts, sound clips and event icons. Themes are loaded by THEME member names, so the
 * names of the members with values 1 to 3 set the paths. The static instance is set in Awake and
 * cleared only by clearInstance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResLoad : MonoBehaviour
{
	public static ResLoad instance;

	public enum EMenuImages { CURRENCY_Koin, UI_DiamondIcon, UI_Icon_Free_Upgrade, UI_Icon_Starter_pack, Icon_Notification }

	/// <summary>
	/// These member names are also clip file names: returnAudioFile loads Sounds/ plus the name, so
	/// renaming a member breaks the lookup of its clip.
	/// </summary>
	public enum SOUNDEFFCLIPS { menu_fill_energy_single, menu_fill_energy_full, game_effect_explosion, game_effect_exprockhit, game_ambient_birds }

	/// <summary>
	/// A theme and level paired with the challenge set chosen for them.
	/// </summary>
	public class MapLevelChallengeSet
	{
		public int themeId, levelId;	// 1-based
		public int challengeId;
		public ThemeInfo.Challenge[] challengeSet;

		public MapLevelChallengeSet(int themeId, int levelId, int challengeId, ThemeInfo.Challenge[] challengeSet)
		{
			this.themeId = themeId; this.levelId = levelId; this.challengeId = challengeId; this.challengeSet = challengeSet;
		}
	}

	/// <summary>
	/// Awake overwrites all of these fields, so any values set in the inspector are replaced.
	/// </summary>
	public ThemeInfo[] themeInfos;
	public CharacterAssetsList CharacterAssets;
	public BoostInfo generalBoostInfo;
	public GeneralConfigsAsset generalConfigsAsset;
	public ChallengesInfoAsset challengesInfoAsset;
	public GlobalTypeInfoAsset globalTypeInfoAsset;
	public LevelAchievementsAsset levelAchievements;
	public EffectAssets effAssets;
	public AccessoryManager accessoryManager;

	[System.NonSerialized]
	public List<Transform> activeVehicles = new List<Transform>();

	void Awake()
	{
		instance = this;
		themeInfos = new ThemeInfo[3];
		for (int i = 0; i < themeInfos.Length; i++)
			themeInfos[i] = Resources.Load<ThemeInfo>("Data/Themes/" + (ThemeInfo.THEME)(i + 1));
		CharacterAssets = Resources.Load<CharacterAssetsList>("Data/CharacterAssets");
		generalBoostInfo = Resources.Load<BoostInfo>("Data/Boosts/GeneralBoosts");
		generalConfigsAsset = Resources.Load<GeneralConfigsAsset>("Data/GeneralConfigs");
		challengesInfoAsset = Resources.Load<ChallengesInfoAsset>("Data/ChallengesInfo");
		globalTypeInfoAsset = Resources.Load<GlobalTypeInfoAsset>("Data/GlobalTypeInfo");
		levelAchievements = Resources.Load<LevelAchievementsAsset>("Data/LevelAchievements");
		effAssets = Resources.Load<EffectAssets>("Data/EffectAssets");
		accessoryManager = Resources.Load<AccessoryManager>("Data/Accessories");
	}

	public void clearInstance()
	{
		// Clears only the static reference. The component and the assets it loaded remain.
		instance = null;
	}

	/// <summary>
	/// Searches only the three loaded themes' character lists, in theme order, and returns the
	/// first match or null. findCharacterInfoAsset_all searches the whole CharacterAssets list
	/// instead.
	/// </summary>
	public CharacterInfoAsset findCharacterInfoAsset(Gval.GLOBALTYPE type)
	{
		foreach (ThemeInfo theme in themeInfos)
			foreach (CharacterInfoAsset character in theme.characters)
				if (character.myType == type)
					return character;
		return null;
	}

	public CharacterInfoAsset findCharacterInfoAsset_all(Gval.GLOBALTYPE type)
	{
		foreach (CharacterInfoAsset character in CharacterAssets.characters)
			if (character.myType == type)
				return character;
		return null;
	}

	// None gives the general boosts, a character type its own boost
	public BoostInfo findBoostInfoAsset(Gval.GLOBALTYPE type)
	{
		if (type == Gval.GLOBALTYPE.None)
			return generalBoostInfo;
		// A type that no character asset has gives null, not the general boosts.
		CharacterInfoAsset character = findCharacterInfoAsset(type);
		return character == null ? null : character.characterBoost;
	}

	public BoostInfo findBoostInfoAsset_all(Gval.GLOBALTYPE type)
	{
		if (type == Gval.GLOBALTYPE.None)
			return generalBoostInfo;
		CharacterInfoAsset character = findCharacterInfoAsset_all(type);
		return character == null ? null : character.characterBoost;
	}

	public BoostInfo.Boost returnHelperAsset(Gval.GLOBALTYPE type)
	{
		// The index comes from the general boost asset's own mapping of the type.
		return generalBoostInfo.boosts[generalBoostInfo.globalTypeToIndex(type)];
	}

	public AudioClip returnAudioFile(SOUNDEFFCLIPS clip)
	{
		// Loads Sounds/ plus the enum name on every call, for example
		// Sounds/game_effect_explosion. A missing clip gives null.
		return Resources.Load<AudioClip>("Sounds/" + clip);
	}

	public Sprite getCorrectEventIcon(Gval.CLIENTSIDEEVENTS clientEvent)
	{
		// This is the icon for every other event, such as EVENT_PACK_1 and EVENT_PACK_2.
		// DAILY_CLIENT_EVENT and FREE_UPGRADE share values with DAILYEVENT and
		// FREE_CHARACTER_UPGRADE, so they get the daily and free-upgrade icons.
		string icon = "UI_Icon_Event_Pack";
		if (clientEvent == Gval.CLIENTSIDEEVENTS.STARTER_PACK)
			icon = "UI_Icon_Starter_pack";
		else if (clientEvent == Gval.CLIENTSIDEEVENTS.DAILYEVENT)
			icon = "UI_Icon_Daily_Event";
		else if (clientEvent == Gval.CLIENTSIDEEVENTS.FREE_CHARACTER_UPGRADE)
			icon = "UI_Icon_Free_Upgrade";
		return Resources.Load<Sprite>("Sprites/Menu/" + icon);
	}

	public void updateActiveVehiclesList(Transform vehicle, bool add)
	{
		// Removing first keeps at most one copy of a vehicle added through here, and add false
		// only removes. Adding the same transform twice leaves one entry, moved to the end.
		activeVehicles.Remove(vehicle);
		if (add)
			activeVehicles.Add(vehicle);
	}

	// the map has no road blocks to open
	public void checkRoadBlocks(int playerLevel)
	{
	}
}
