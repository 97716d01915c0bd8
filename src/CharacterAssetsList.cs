using UnityEngine;

public class CharacterAssetsList : ScriptableObject
{
	public CharacterInfoAsset[] characters;	// every character of every theme
}
