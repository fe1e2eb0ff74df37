/*
 * Keeps the double button's interactable state in step each frame and handles its press: a press
 * locks the button for 2 seconds, plays a sound and calls SceneSlotGame.OnButtonDouble. When
 * secondDouble is set and an Advertising object exists, the button is active only while an
 * interstitial is ready, and the press then shows it.
 */
using UnityEngine;
using UnityEngine.UI;
using BE;

public class DoubleButtonManager : MonoBehaviour {

	bool _secondDouble;

	Button button;

    Advertising advertising;

    bool buttonEnable = true;

	protected void Awake()
	{
		advertising = FindObjectOfType<Advertising>();
		button = GetComponent<Button>();
	}

	protected void Update()
	{
        if (advertising != null)
        {
            button.interactable = buttonEnable && (!secondDouble || advertising.isInterstitialReady);
        }
        else
        {
            button.interactable = buttonEnable;
        }
	}

	public void Double()
	{
        if (advertising != null && secondDouble && advertising.isInterstitialReady)
        {
            advertising.ShowInterstitial();
        }
            
        BEUtil.instance.SoundPlay(SoundIndex.OPTION);
        buttonEnable = false;
        // EnableButton runs by name after 2 seconds, lifting the lock set just above.
        Invoke("EnableButton", 2f);
		SceneSlotGame.instance.OnButtonDouble();
	}

    protected void EnableButton()
    {
        buttonEnable = true;
	}


	public bool secondDouble
	{
		get { return _secondDouble; }
		set
		{
			_secondDouble = value;
		}
	}
}
