/*
 * Pulses a button's scale and cycles its child text through a gradient while timeUntilUnlock is
 * above zero, then restores white text and the original scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonOfferwallEffect : MonoBehaviour {

	public float frecuency = 1f;
	public AnimationCurve curve;
	public Gradient gradient;

	private float time;
	private Vector3 iniScale;
	private Text text;

	protected void Awake()
	{
		iniScale = this.transform.localScale;

		text = this.GetComponentInChildren<Text>();
	}

	protected void Update()
	{
		if(GameProperties.instance.timeUntilUnlock > 0)
		{
			time += Time.deltaTime * frecuency;

			this.transform.localScale = iniScale * curve.Evaluate(time);

			// time % 1 loops the gradient once every 1/frecuency seconds; time is never reset, so
			// the pulse resumes where it stopped.
			text.color = gradient.Evaluate(time % 1);
		}
		else if(text.color != Color.white)
		{
			text.color = Color.white;
			transform.localScale = iniScale;
		}
	}
}
