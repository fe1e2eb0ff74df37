using UnityEngine;
using UnityEngine.UI ;
public class botonScript : MonoBehaviour {
	public bool offerWall ;
	public Advertising ad ;
	private Button esteBoton ;
	// Use this for initialization
	void Awake () {
		esteBoton = GetComponent<Button> () ;

	}
	
	// Update is called once per frame
	void Update () {
		// Offer wall buttons follow offerWallReady. All other buttons enable when any interstitial
		// network is ready.
		if (offerWall) {
			esteBoton.interactable = ad.offerWallReady ;
		}else{
			esteBoton.interactable = ad.isInterstitialReady ;
		}
	}
}
