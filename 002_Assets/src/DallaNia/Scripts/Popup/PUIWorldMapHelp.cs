/*
 * Destroys its own game object when its tween animation finishes.
 */
using UnityEngine;


public class PUIWorldMapHelp : PUIBase
{
	public void OnTweenEndAnimation()
	{
		Destroy(gameObject);
	}
}
