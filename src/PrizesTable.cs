/*
 * Holds a single instance that fills the prize labels from JSON and toggles between the normal and
 * event prize panels. PrizeTablePanelEffect reads panelEffectDuration and calls SwitchPanel at the
 * end of each effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizesTable : MonoBehaviour {

	private bool tablesSet ;
	public GameObject normalPrizesPanel ;
	public GameObject eventPrizesPanel ;
	public Text[] normalPrizesTexts ;
	public Text[] meteoritePrizesTexts ;

	public static PrizesTable _instance ;

	private float _panelEffectDuration = 5f ;
	private bool activePanel = true ;


	public static PrizesTable instance {get{return _instance;}}
	
	void Awake(){
		_instance=this;
	}
	
	public void SetNormalPrizesTexts( JSONObject _normalPrizes){

		int j = 0 ;

		// Reads values 7 down to 0, so label 0 shows values[7]. Labels beyond the eighth are left
		// unchanged, and missing labels are skipped.
		for( int i = 7 ; i >= 0 ; i -- )
		{
			if( j < normalPrizesTexts.Length ){
				normalPrizesTexts[j].text = _normalPrizes["values"][i]["r"].n.ToString() ;
			}
			j ++ ;
		}
	}
	
	public void SetMeteoritePrizesTexts( JSONObject _meteoritePrizes){
		int j = 0 ;

		for( int i = 4 ; i >= 0 ; i -- )
		{
			if( j < meteoritePrizesTexts.Length ){
				meteoritePrizesTexts[j].text = _meteoritePrizes["values"][i]["r"].n.ToString() ;
			}
			j ++ ;
		}

	}

	public float panelEffectDuration{
		set{_panelEffectDuration = value;}
		get{return _panelEffectDuration;}
	}

	public void SwitchPanel( ){
		// Switch is called by name after a 0.3 second delay. It flips activePanel, so exactly one
		// of the two panels is active.
		Invoke( "Switch" , 0.3f ) ;
	}

	void Switch () {
		activePanel = !activePanel ;
		normalPrizesPanel.SetActive( activePanel ) ;
		eventPrizesPanel.SetActive( !activePanel ) ;
	}

}
