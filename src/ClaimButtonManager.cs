/*
 * Plays the option sound, then forwards the claim press to the slot scene.
 */
using UnityEngine;
using BE;

public class ClaimButtonManager : MonoBehaviour {
	public void Claim () {
		BEUtil.instance.SoundPlay( SoundIndex.OPTION );
		SceneSlotGame.instance.OnButtonClaim( );
	}
}
