/*
 * Sets a UI Slider's value as HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPBar : MonoBehaviour
{
	private Slider slider;

	protected void Awake()
	{
		slider = GetComponent<Slider>();
	}

	public void SetHP(float hp)
	{
		// SetHP can run before Awake on a bar whose GameObject has not yet been active, so the
		// Slider is fetched when needed.
		if(slider == null)
		{
			slider = GetComponent<Slider>();
		}
		slider.value = hp;
	}
}
