/*
 * Plays the option sound, then asks the slot scene to copy to the clipboard.
 */
using UnityEngine;
using BE;

public class ClipboardButton : MonoBehaviour {
	
	public void Clipboard () {
		BEUtil.instance.SoundPlay( SoundIndex.OPTION );
		SceneSlotGame.instance.CopyToClipboard ();
	}

}
