/*
 * Shows a light at full opacity, then fades it out along a curve when turned off.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeSpinLight : MonoBehaviour
{
	private Image image;
	private Image glow;
	private float time;

	public AnimationCurve animationCurve;

	protected void Awake()
	{
		image = GetComponent<Image>();
		glow = transform.FindChild("FreeGlow").GetComponent<Image>();
	}

	/// <summary>
	/// While lit, Update stays disabled, so the alpha stays at 1.
	/// </summary>
	public void TurnOn()
	{
		image.enabled = true;
		glow.enabled = true;
		enabled = false;
		image.color = new Color(1f, 1f, 1f, 1f);
		time = 0f;
	}

	/// <summary>
	/// Starts the fade; Update then runs the curve from time 0.
	/// </summary>
	public void TurnOff()
	{
		enabled = true;
		time = 0f;
	}

	protected void Update()
	{
		time += Time.deltaTime;
		image.color = new Color(1f, 1f, 1f, animationCurve.Evaluate(time));
		// After the curve's last key the image and glow are hidden and Update stops. The curve
		// needs at least one key.
		if(time > animationCurve.keys[animationCurve.length - 1].time)
		{
			image.enabled = false;
			glow.enabled = false;
			enabled = false;
		}
	}
}
