/*
 * Pulses an object's scale along a curve at a quarter of real time, so one curve second takes four
 * seconds. The base scale is 0.26 while flagged as the actual claim and 0.2 otherwise.
 */
using UnityEngine;

public class ClaimSimbolEffect : MonoBehaviour
{
	public AnimationCurve scale;

	public bool isActualClaim;

	private float time;

	protected void Awake()
	{
		time = 0f;
	}

	protected void Update()
	{
		time += Time.deltaTime / 4f;
		if(isActualClaim)
		{
			transform.localScale = Vector3.one * 0.26f * scale.Evaluate(time);
		}
		else
		{
			transform.localScale = Vector3.one * 0.2f * scale.Evaluate(time);
		}
	}

	/// <summary>
	/// Sets only the size flag; the GameObject's active state is left alone.
	/// </summary>
	public void SetActive(bool value)
	{
		isActualClaim = value;
	}
}
