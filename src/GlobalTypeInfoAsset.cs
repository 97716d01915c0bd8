/*
 * An asset that lists flags for each global type.
 */
using System;
using UnityEngine;

public class GlobalTypeInfoAsset : ScriptableObject
{
	[Serializable]
	public class GlobalTypeInfo
	{
		public Gval.GLOBALTYPE globalType;
		public Gval.GLOBALTYPE_FLAG[] flags;
	}

	public GlobalTypeInfo[] globalTypes;

	/// <summary>
	/// Finds the first entry for type and reports whether its flags contain flag. A type with no
	/// entry gives false.
	/// </summary>
	public bool checkFlag(Gval.GLOBALTYPE type, Gval.GLOBALTYPE_FLAG flag)
	{
		foreach (GlobalTypeInfo info in globalTypes)
			if (info.globalType == type)
				return Array.IndexOf(info.flags, flag) >= 0;
		return false;
	}
}
