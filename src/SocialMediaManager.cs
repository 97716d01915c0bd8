/*
 * Exposes its GooglePlayLogin through a static instance set in Awake.
 */
using UnityEngine;

public class SocialMediaManager : MonoBehaviour
{
	public static SocialMediaManager instance;

	public GooglePlayLogin gplay = new GooglePlayLogin();

	void Awake()
	{
		instance = this;
	}
}
