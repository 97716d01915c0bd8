/*
 * An asset that lists accessories, each with an id, a localized name ID and an icon sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AccessoryManager : ScriptableObject
{
	[Serializable]
	public class AccessoryInfo
	{
		public int id;
		public Loc.ID nameId;
		public Sprite icon;
	}

	public List<AccessoryInfo> listAccessorys;
}
