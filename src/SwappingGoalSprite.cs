/*
 * Swaps a goal icon to a skip image and back through GoalUpdater, saving the sprite first; both
 * swaps are skipped while the grandparent's second child is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwappingGoalSprite : MonoBehaviour 
{
	Sprite sprite;

	public void changeToSkipImage()
	{
		if ( !this.transform.parent.parent.GetChild(1).gameObject.activeInHierarchy)
		{
			//save sprite
			sprite = GetComponent<Image> ().sprite;
			//replace with skip image
			GoalUpdater.instance.changeToSkipImage (this.transform);
		}
	}

	public void changeToGoalImage()
	{
		if ( !this.transform.parent.parent.GetChild(1).gameObject.activeInHierarchy)
		{
			//replace with saved sprite
			GoalUpdater.instance.changeToGoalImage (this.transform, sprite);
			
		}
	}
}
