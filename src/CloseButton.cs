/*
 * Plays the option sound, then hides the current popup through the popups manager.
 */
using UnityEngine;
using BE;

public class CloseButton : MonoBehaviour {

	public void Close() {
		BEUtil.instance.SoundPlay( SoundIndex.OPTION );
		PopupsManager.instance.HidePopup ();
	}

}
