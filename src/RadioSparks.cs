/*
 * After a 10 second delay, plays sparks every 1.5 to 3 seconds, each time at a random spot within
 * 4 units of the starting local position. The first burst comes 1 to 3.5 seconds after the delay.
 */
using UnityEngine;

public class RadioSparks : MonoBehaviour
{
	private ParticleSystem particles;
	private Vector3 iniPos;

	protected void Awake()
	{
		iniPos = transform.localPosition;
		particles = GetComponent<ParticleSystem>();
		Invoke("Init", 10f);
	}

	protected void Init()
	{
		Invoke("PlayParticles", Random.Range(1f, 3.5f));
	}

	protected void PlayParticles()
	{
		Vector2 pos = Random.insideUnitCircle * 4f;
		transform.localPosition = iniPos + new Vector3(pos.x, pos.y, 0);

		particles.Play();

		Invoke("PlayParticles", Random.Range(1.5f, 3.0f));
	}
}
