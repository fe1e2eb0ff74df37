/*
 * Fills a frenzy bar in steps and switches frenzy mode on while the bar is full. The value and the
 * mode flag live in GameProperties.instance, so Start can restore them. CheckEffects then syncs
 * the skull animator and two object sets to that flag.
 */
using UnityEngine;

public class FrenzyMode : MonoBehaviour
{
	private const float INCREASE_STEP = 0.07f;
	public const int FRENZY_MULTIPLIER = 5;

	private float currentBarValue;
	private Animator skull;

	public GameObject[] frenzyObjects;
	public GameObject[] normalObjects;

	private LoadingBar bar;

	protected void Awake()
	{
		bar = GameObject.Find("ExpBar/BarFiller").GetComponent<LoadingBar>();
		skull = GameObject.Find("02_Canvas_Skin/02_PanelOverlay/Background/ButtonsBackground/Mask_Skull").GetComponent<Animator>();
	}

	protected void Start()
	{
		currentBarValue = GameProperties.instance.frenzyBar;
		bar.SetBarValue(currentBarValue);

		CheckEffects();
	}

	/// <summary>
	/// From 0, fourteen steps reach about 0.98, and the fifteenth clamps to exactly 1, which turns
	/// frenzy on. The next call resets the bar to 0 and turns frenzy off.
	/// </summary>
	public void IncreaseBar()
	{
		if(GameProperties.instance.inFrenzyMode)
		{
			currentBarValue = 0f;
			GameProperties.instance.frenzyBar = currentBarValue;
		}
		else
		{
			currentBarValue = Mathf.Clamp01(currentBarValue + INCREASE_STEP);
			GameProperties.instance.frenzyBar = currentBarValue;
		}

		bar.SetBarValue(GameProperties.instance.frenzyBar);
		// The exact comparison works because Clamp01 returns exactly 1f at the top.
		GameProperties.instance.inFrenzyMode = currentBarValue == 1f;

		CheckEffects();
	}

	protected void CheckEffects()
	{
		skull.SetBool("isFrenzy", GameProperties.instance.inFrenzyMode);

		// Frenzy objects are active only in frenzy mode, and normal objects only outside it.
		for(int x = 0; x < frenzyObjects.Length; x++)
		{
			frenzyObjects[x].SetActive(GameProperties.instance.inFrenzyMode);
		}

		for(int x = 0; x < normalObjects.Length; x++)
		{
			normalObjects[x].SetActive(!GameProperties.instance.inFrenzyMode);
		}
	}
}
