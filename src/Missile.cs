/*
 * Flies a missile toward the meteorite on an arc and triggers the scene's impact handling on
 * arrival. The target is found once when the missile is enabled.
 */
using UnityEngine;
using System.Collections;

public class Missile : MonoBehaviour
{
	public AnimationCurve curve;

	private Meteorite meteorite;
	private Vector3 pos;

	public Transform explosionPrefab;

	private float curveTime;

	public void OnEnable()
	{
		pos = transform.position;
		meteorite = FindObjectOfType<Meteorite>();

		// An explosion is spawned at launch as well as at impact.
		Instantiate(explosionPrefab, transform.position, Quaternion.identity);
	}

	protected void Update()
	{
		// Curve time advances at 0.9 of real time, and the curve value times 38 lifts the missile
		// above its straight path.
		curveTime += 0.9f * Time.deltaTime;

		float arcHeight = curve.Evaluate(curveTime) * 38f;

		// Each frame covers about 2 × deltaTime of the remaining distance, so the missile slows as
		// it nears the target.
		pos = Vector3.Lerp(pos, meteorite.transform.position, 2f * Time.deltaTime);
		transform.position = new Vector3(pos.x, pos.y + arcHeight, pos.z);

		// Impact counts as soon as the x distance is under 30, whatever the height difference.
		if(Mathf.Abs (transform.position.x - meteorite.transform.position.x) < 30f)
		{
			Instantiate(explosionPrefab, transform.position, Quaternion.identity);
			BE.SceneSlotGame.instance.OnMissileImpact();
			// PlayClipAtPoint keeps the sound playing after this object is destroyed.
			AudioSource.PlayClipAtPoint(GetComponent<AudioSource> ().clip, transform.position);
			Destroy(gameObject);
		}
	}

	private IEnumerator MissileImpact()
	{
		yield return new WaitForSeconds(.5f);
		BE.SceneSlotGame.instance.OnMissileImpact();
	}
}
