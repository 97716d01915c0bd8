/*
 * An asset holding the transforms of the effect prefabs. ResLoad loads it.
 */
using UnityEngine;

public class EffectAssets : ScriptableObject
{
	public Transform goalBuff;
	public Transform boomEffect;
	public Transform BigboomEffect;
}
