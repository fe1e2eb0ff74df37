using UnityEngine;
using BE;

public class ClipboardButton : MonoBehaviour {
	
	/// <summary>
	/// The click sound plays first, then the copy runs.
	/// </summary>
	public void Clipboard () {
		BEUtil.instance.SoundPlay( 0 );
		SceneSlotGame.instance.CopyToClipboard ();
	}

}
