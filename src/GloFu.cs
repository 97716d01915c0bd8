using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Global helper functions.
/// </summary>
public static class GloFu
{
	// True while the menu scene runs.
	public static bool inMenu = true;

	// Children are detached first, so the parent's GetChild sees only what is added next.
	public static void destroyChildren(Transform t)
	{
		for (int i = t.childCount - 1; i >= 0; i--)
		{
			Transform child = t.GetChild(i);
			child.SetParent(null);
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	// Null for types that are not a currency.
	public static Sprite getCurrencyImage(GeneralConfigsAsset.SHOP_ITEM_TYPE type)
	{
		if (type == GeneralConfigsAsset.SHOP_ITEM_TYPE.KOIN)
			return getMenuImage(ResLoad.EMenuImages.CURRENCY_Koin);
		if (type == GeneralConfigsAsset.SHOP_ITEM_TYPE.DIAMOND)
			return getMenuImage(ResLoad.EMenuImages.UI_DiamondIcon);
		return null;
	}

	public static Sprite getMenuImage(ResLoad.EMenuImages img)
	{
		return Resources.Load<Sprite>("Sprites/Menu/" + img.ToString());
	}

	public static void playAudioInSpot(Vector3 pos, AudioClip clip, float volume)
	{
		AudioSource.PlayClipAtPoint(clip, pos, volume);
	}

	public static void PlayEffectAsset(Vector3 pos, Transform effectPrefab)
	{
		UnityEngine.Object.Instantiate(effectPrefab, pos, Quaternion.identity);
	}

	// Calls back for every active ObjectGlobalInfo within radius of center (of type onlyType unless it is None); the player only when includePlayer.
	public static void killEnemiesWithBoost_circle(Vector3 center, float radius, bool includePlayer, Gval.GLOBALTYPE onlyType, Action<ObjectGlobalInfo> callback)
	{
		foreach (ObjectGlobalInfo ogi in UnityEngine.Object.FindObjectsOfType<ObjectGlobalInfo>())
		{
			if (!includePlayer && Gval.playerController != null && ogi == Gval.playerController.myGlobInfo)
				continue;
			if (onlyType != Gval.GLOBALTYPE.None && ogi.globalType != onlyType)
				continue;
			if (Vector3.Distance(ogi.myTransform.position, center) <= radius)
				callback(ogi);
		}
	}

	public static Vector3 returnPositionDistanceFromObject(Transform t, float dist)
	{
		return t.position + returnRandomZXDir() * dist;
	}

	public static Vector3 returnRandomDir()
	{
		return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
	}

	public static Vector3 returnRandomZXDir()
	{
		float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
		return new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
	}

	// World width (x) and height (y) of the view at that distance from the camera.
	public static Vector2 cameraViewportSize(float fov, float aspect, float distance)
	{
		float height = 2f * distance * (float)Math.Tan(fov * 0.5f * Mathf.Deg2Rad);
		return new Vector2(height * aspect, height);
	}

	// The sprite's world size as a fraction of the view size.
	public static Vector2 spriteViewportSize(Vector3 spriteBoundsSize, Vector3 lossyScale, Vector2 viewportSize)
	{
		return new Vector2(spriteBoundsSize.x * lossyScale.x / viewportSize.x, spriteBoundsSize.y * lossyScale.y / viewportSize.y);
	}

	public static bool checkInternetConnectionAvailable()
	{
		return Network.NetworkClient.instance != null && Network.NetworkClient.instance.connected;
	}

	// A badge image pinned to the anchor's corner or edge of parent.
	public static GameObject addExclamationPointAsChild(RectTransform parent, TextAnchor anchor, Sprite s)
	{
		GameObject badge = new GameObject("ExclamationPoint", typeof(RectTransform));
		badge.AddComponent<Image>().sprite = s;
		RectTransform rt = badge.GetComponent<RectTransform>();
		rt.SetParent(parent, false);
		Vector2 corner = new Vector2((int)anchor % 3 * 0.5f, 1f - (int)anchor / 3 * 0.5f);
		rt.anchorMin = corner;
		rt.anchorMax = corner;
		return badge;
	}

	// The ad buttons from firstButton on react and look bright only while a rewarded video is ready.
	public static void SetAdsAvailableUI(Gval.ADSUITYPE adType, bool forceAvailable, Transform[] buttons, int firstButton)
	{
		bool available = forceAvailable || Supersonic.Agent.isRewardedVideoAvailable();
		for (int i = firstButton; i < buttons.Length; i++)
		{
			buttons[i].GetComponent<MouseDownMethodCall>().enabled = available;
			buttons[i].GetComponent<Image>().color = available ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}

	// Indices are 0-based; the level is saved as (THEME i+1, level j+1).
	public static void unlockLevelDataSave(int themeIndex, int levelIndex)
	{
		DatabaseEscape.instance.unlockLevel((ThemeInfo.THEME)(themeIndex + 1), (short)(levelIndex + 1));
	}

	public static void unlockCharacterDataSave(Gval.GLOBALTYPE type, Action onSaved)
	{
		DatabaseEscape.instance.unlockCharacter(type);
		// an owned character's own boost is unlocked
		BoostInfo.Boost[] own = ResLoad.instance.findBoostInfoAsset(type).boosts;
		if (!own[0].unlocked)
		{
			own[0].unlocked = true;
			DatabaseEscape.instance.saveBoost(type, 0, own[0]);
		}
		if (onSaved != null)
			onSaved();
	}

	// Saves the general boost ("helper") of that type as unlocked.
	public static void unlockHelperDataSave(Gval.GLOBALTYPE type, Action onSaved)
	{
		int index = ResLoad.instance.generalBoostInfo.globalTypeToIndex(type);
		BoostInfo.Boost helper = ResLoad.instance.generalBoostInfo.boosts[index];
		helper.unlocked = true;
		DatabaseEscape.instance.saveBoost(Gval.GLOBALTYPE.None, index, helper);
		if (onSaved != null)
			onSaved();
	}
}
