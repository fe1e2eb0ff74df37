/*
 * Plays the option sound and asks the slot scene to share to Facebook.
 */
using UnityEngine;

using BE;

public class FacebookButton : MonoBehaviour {

	public void Facebook()
	{
		BEUtil.instance.SoundPlay (SoundIndex.OPTION);
		SceneSlotGame.instance.ShareToFacebook ();
	}
}
