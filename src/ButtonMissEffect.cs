/*
 * Floats a text upward while fading it out over duration seconds, then restores its position and
 * deactivates it, ready to be shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMissEffect : MonoBehaviour 
{
	public float duration;
	public float unitsToLift;

	private Vector3 initPosition;
	private Text thisText;

	void OnEnable()
	{
		thisText = GetComponent<Text>();

		initPosition = transform.position;
		thisText.color = new Color(thisText.color.r, thisText.color.g, thisText.color.b, 1);
	}

	void Update () 
	{
		// Lift speed is unitsToLift/duration, and alpha drops 1/duration per second; duration 0.5
		// with unitsToLift 1 gives 2 units/s and fades out in about 0.5 s.
		transform.Translate(Vector3.up * (unitsToLift/duration) * Time.deltaTime);

		thisText.color = new Color(thisText.color.r, thisText.color.g, thisText.color.b, thisText.color.a - (1/duration) * Time.deltaTime);
		if(thisText.color.a <= 0)
		{
			transform.position = initPosition;
			gameObject.SetActive(false);
		}
	}
}
