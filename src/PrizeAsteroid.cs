/*
 * A prize asteroid driven by AsteroidGenerator through its state field and animator bools. ShowUp
 * sets FLYING, Evade sets EVADING and BigExplosion sets DESTROYED, while Hide only starts the hide
 * animation. The small explosion darkens one tentacle, and the big explosion darkens all three,
 * plays particles and removes the object after five seconds.
 */
using UnityEngine;
using DG.Tweening;

public class PrizeAsteroid : MonoBehaviour
{
	public AsteroidState state;

	private ParticleSystem smallExplosion;
	private ParticleSystem bigExplosion;
	private ParticleSystem coinExplosion;
	private Animator animator;

	public SpriteRenderer broken;

	protected void Awake()
	{
		smallExplosion = transform.FindChild("ExplosionSmall").GetComponent<ParticleSystem>();
		bigExplosion = transform.FindChild("ExplosionBig").GetComponent<ParticleSystem>();
		coinExplosion = transform.FindChild("ExplosionCoins").GetComponent<ParticleSystem>();
		animator = GetComponent<Animator>();
		// The broken sprite starts hidden.
		broken.enabled = false;
	}

	public void Evade()
	{
		animator.SetBool("Evade", true);
		state = AsteroidState.EVADING;
	}

	public void ShowUp()
	{
		state = AsteroidState.FLYING;
	}

	public void ShowUpGroupFinih()
	{
		animator.SetBool("ShowGroup", false);
	}

	public void DestroyAsteroid()
	{
		Debug.Log("Destroy Asteroid");
		Destroy(gameObject);
	}

	public void SmallExplosion()
	{
		GetComponent<AudioSource> ().Play ();
		smallExplosion.Play();
		transform.FindChild("TentacleLeft").GetComponent<SpriteRenderer>().color = Color.black;
		// The ShowGroup flag set here is cleared again by ShowUpGroupFinih.
		animator.SetBool("ShowGroup", true);
	}

	public void BigExplosion()
	{
		GetComponent<AudioSource> ().Play ();
		// The state changes before the animations, so AsteroidGenerator ignores any later calls.
		state = AsteroidState.DESTROYED;
		animator.SetBool("Hide", true);
		transform.FindChild("TentacleLeft").GetComponent<SpriteRenderer>().color = Color.black;
		transform.FindChild("TentacleRight").GetComponent<SpriteRenderer>().color = Color.black;
		transform.FindChild("TentacleCenter").GetComponent<SpriteRenderer>().color = Color.black;
		coinExplosion.Play();
		bigExplosion.Play();
		// The delay lets the coin and explosion particles play out before removal.
		Destroy(gameObject, 5f);
	}

	public void Hide()
	{
		animator.SetBool("Hide", true);
	}

	public void ShowUpFinish()
	{
	}

	public void ShowUpSound()
	{
		BE.BEUtil.instance.SoundPlay (6);
	}
}
