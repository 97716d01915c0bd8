using UnityEngine;

/// <summary>
/// The menu's table map, with the hunters' base on it.
/// </summary>
public class TableMap : MonoBehaviour
{
	public Transform huntersBase;

	public void updateHuntersBaseModel()
	{
		Hunters_base hunters = huntersBase.GetComponent<Hunters_base>();
		hunters.statusUpdated = false;
		hunters.baseCurrentModelState();
	}
}
