using UnityEngine;
using BE;

public class ClaimButtonManager : MonoBehaviour {
	/// <summary>
	/// The click sound plays before the claim is handled.
	/// </summary>
	public void Claim () {
		BEUtil.instance.SoundPlay( 0 );
		SceneSlotGame.instance.OnButtonClaim( );
	}
}
