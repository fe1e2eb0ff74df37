/*
 * Drives the ship's animation state through animator bools and fires bullet particles and
 * missiles. Missiles fly on their own, so the ship only spawns them at the missile point.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Utility;
using DG.Tweening;
using BE;

public class Ship : MonoBehaviour
{
	private LineRenderer line;
	private bool shootEnable;
	public AnimationCurve colorCurve;
	private float colorTime;

    private Animator animator;
    public Transform missile;
	public Transform missilePoint;
	private ParticleSystem bullets1;
	private ParticleSystem bullets2;

    protected void Awake()
    {
        animator = GetComponent<Animator>();
		line = GetComponent<LineRenderer> ();
		line.enabled = false;
		// Always replaced by the child named MissilePoint, so any inspector value is overwritten.
		missilePoint = transform.FindChild("MissilePoint");
		bullets1 = transform.FindChild("Bullets1").GetComponent<ParticleSystem>();
		bullets2 = transform.FindChild("Bullets2").GetComponent<ParticleSystem>();
    }

	protected void Start()
	{
		ShowUp();
	}

    public void FightAsteroid()
    {
        // Fighting clears every other flag except StandBy, which is set to false too.
        animator.SetBool("Fighting", true);
        animator.SetBool("Evade", false);
        animator.SetBool("WinPrize", false);
        animator.SetBool("ShowUp", false);
        animator.SetBool("StandBy", false);
    }

    public void EvadeAsteroid()
    {
        animator.SetBool("Fighting", false);
        animator.SetBool("Evade", true);
		// Evading sets StandBy along with Evade, so the ship also moves to stand-by.
		animator.SetBool("StandBy", true);
		BE.BEUtil.instance.SoundPlay (1);
    }

	public void ToStandBy()
	{
		animator.SetBool("StandBy", true);
	}

    public void Win()
    {
        animator.SetBool("WinPrize", true);
        animator.SetBool("Fighting", false);
    }

    public void ShowUp()
    {
        animator.SetBool("ShowUp", true);
		animator.SetBool("StandBy", true);
    }

	public void ShootMissile()
	{
		// The missile finds its own target and reports the impact, so no reference is kept here.
		Instantiate(missile, missilePoint.position, Quaternion.identity);
		BEUtil.instance.SoundPlay (5);
	}

	public void Shoot()
	{
		bullets1.Play();
		bullets2.Play();

		// Both particle bursts start at once, and the sound repeats separately.
		StartCoroutine(ShootSound());
	}

	IEnumerator ShootSound()
	{
		int cont = 0;
		// Plays the shot sound three times, 0.25 seconds apart, matching one burst.
		while (cont < 3) {
			BEUtil.instance.SoundPlay (3);
			yield return new WaitForSeconds (0.25f);
			cont++;
		}
	}
}
