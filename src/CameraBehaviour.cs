/*
 * Shakes the camera on demand: Shake enables the component, and Update jitters the local position
 * for shake seconds, then restores it and disables itself.
 */
using UnityEngine;

public class CameraBehaviour : MonoBehaviour {

	public float shake = 0;
	public float shakeAmount = 0;

	private float shakeAux = 0;
	private Vector3 originalPosition = new Vector3();
	
	protected void Start()
	{
		originalPosition = GetComponent<Camera>().transform.localPosition;

		shakeAux = shake;

		// Disabled at start so Update runs only after Shake; shakeAux is refilled from shake each
		// time a shake ends.
		this.enabled = false;
	}
	
	void Update () 
	{
		if (shakeAux > 0)
		{
			Vector2 offset = Random.insideUnitCircle * shakeAmount;
			transform.localPosition = originalPosition + new Vector3(offset.x, offset.y, 0);
			
			shakeAux -= Time.deltaTime;
		}
		else
		{
			shakeAux = shake;
			transform.localPosition = originalPosition;
			this.enabled = false;
		}
	}

	public void Shake()
	{
		// Calling Shake during a shake does not restart it; the remaining time keeps counting
		// down.
		this.enabled = true;
	}
}
