using System;

[Serializable]
public class RestrictionValues
{
	public int playerLevel;
	public int unlock_challengesCompleted;
	public bool premiumCharacter;	// never unlocked by player level
}
