/*
 * Flickers two labels with a random capital letter and digit every 0.1 seconds for 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadioNumbers : MonoBehaviour
{
	private Text text1;
	private Text text2;

	protected void Awake()
	{
		text1 = transform.FindChild("Text_0").GetComponent<Text>();
		text2 = transform.FindChild("Text_1").GetComponent<Text>();
	}

	public void StartAnimation()
	{
		enabled = true;
		// Codes 65 and 48 are 'A' and '0', and the integer bounds are exclusive, so the picks
		// cover A–Z and 0–9.
		InvokeRepeating("ChangeCharacter", 0.1f, 0.1f);
		Invoke("StopAnimation", 2f);
	}

	protected void ChangeCharacter()
	{
		text1.text = ((char)(65 + Random.Range(0, 26))).ToString();
		text2.text = ((char)(48 + Random.Range(0, 10))).ToString();
	}

	protected void StopAnimation()
	{
		// Stops the repeating change; this also clears any other pending Invoke on this component.
		CancelInvoke();
	}
}
