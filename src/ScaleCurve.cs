/*
 * Scales an object by a curve over time, relative to its scale at Awake; frecuency speeds up or
 * slows down the playback.
 */
using UnityEngine;

public class ScaleCurve : MonoBehaviour
{
	public AnimationCurve curve;
	public float frecuency = 1f;

	private float time;
	private Vector3 iniScale;

	protected void Awake()
	{
		iniScale = transform.localScale;
	}

	protected void Update()
	{
		time += Time.deltaTime * frecuency;
		transform.localScale = iniScale * curve.Evaluate(time);
	}
}
