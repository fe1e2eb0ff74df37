/*
 * Spawns a steady stream of decorative asteroids and keeps one current prize asteroid and one
 * current meteorite that it commands on request. NewAsteroid starts from Start and reschedules
 * itself every 1 to 2 seconds. Commands to the prize asteroid and meteorite act only when their
 * state field allows it, so repeated or late calls do nothing. The two HP bars are toggled so that
 * showing one hides the other. The shared GameProperties.instance.meteoriteState flag decides
 * whether dismissing a prize asteroid brings the meteorite bar back.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using DG.Tweening;

public class AsteroidGenerator : MonoBehaviour
{
	public Transform randomAsteroidPrefab;
	public Transform prizeAsteroidPrefab;
	public Transform meteoritePrefab;

	public HPBar asteroidHPBar;
	public HPBar meteoriteHPBar;

	/// <summary>
	/// Child transforms found by name in Awake; iniPoint and endPoint bound the spawn height range,
	/// and every NewAsteroid call needs them.
	/// </summary>
	private Transform iniPoint;
	private Transform endPoint;
	private Transform prizeAsteroidPoint;
	private Transform tentaclePoint;

	/// <summary>
	/// Only the latest spawned instance is kept, so a new spawn replaces the reference to the
	/// previous one.
	/// </summary>
	private PrizeAsteroid currentPrizeAsteroid;
	private Meteorite currentMeteorite;

	protected void Awake()
	{
		iniPoint = transform.FindChild("IniPoint");
		endPoint = transform.FindChild("EndPoint");
		prizeAsteroidPoint = transform.FindChild("PrizeAsteroidPoint");
		tentaclePoint = transform.FindChild("TentaclePoint");

		// Both bars start hidden and appear only through the Show or Restore methods.
		asteroidHPBar.gameObject.SetActive(false);
		meteoriteHPBar.gameObject.SetActive(false);
	}

	protected void Start()
	{
		NewAsteroid();
	}

	protected void NewAsteroid()
	{
		Vector3 pos = iniPoint.position;
		// The spawn height is random between the two points, while x stays at iniPoint.
		pos.y = Random.Range(iniPoint.position.y, endPoint.position.y);
		AutoMoveAndRotate newAsteroid = Instantiate(randomAsteroidPrefab, pos, Quaternion.identity).GetComponent<AutoMoveAndRotate>();

		// Maps height to a factor; for example pos.y = 650 gives (650 - 500) / 301 ≈ 0.498, so
		// scale grows by about 1.99 and speed drops to about half. Heights outside 500..801 give a
		// factor outside 0..1.
		float heightFactor = (float)((pos.y - 500d) / (801d - 500d));

		newAsteroid.transform.localScale *= (heightFactor * 4f);
		newAsteroid.moveUnitsPerSecond.value *= heightFactor;
		newAsteroid.transform.SetParent(transform);

		float color = 1f;
		// Asteroids within 35 units of the prize lane are shrunk, slowed and darkened by one
		// random factor from 0.6 to 0.85. All others grow and speed up by 1 to 1.5 and keep their
		// colour.
		if(Mathf.Abs(prizeAsteroidPoint.position.y - pos.y) < 35f)
		{
			color = Random.Range(0.6f, 0.85f);
			newAsteroid.transform.localScale *= color;
			newAsteroid.moveUnitsPerSecond.value *= color;
			newAsteroid.rotateDegreesPerSecond.value *= color;
			newAsteroid.GetComponent<SpriteRenderer>().color = new Color(color, color, color, 1f);
		}
		else
		{
			color = Random.Range(1f, 1.5f);
			newAsteroid.transform.localScale *= color;
			newAsteroid.moveUnitsPerSecond.value *= color;
			newAsteroid.rotateDegreesPerSecond.value *= color;
		}

		// Reschedules itself by name, which keeps the spawn loop running with a 1 to 2 second gap.
		Invoke("NewAsteroid", Random.Range(1f, 2f));
	}

	public void NewMeteorite()
	{
		Vector3 pos = iniPoint.position;
		// The meteorite enters at iniPoint's x but at the prize lane's height.
		pos.y = prizeAsteroidPoint.position.y;
		currentMeteorite = Instantiate(meteoritePrefab, pos, Quaternion.identity).GetComponent<Meteorite>();
		currentMeteorite.ShowUp();
	}

	public void NewAsteroidPrize()
	{
		Vector3 pos = tentaclePoint.position;
		currentPrizeAsteroid = Instantiate(prizeAsteroidPrefab, pos, Quaternion.identity).GetComponent<PrizeAsteroid>();
		currentPrizeAsteroid.ShowUp();
	}

	public void DeleteAsteroid()
	{
		// Only does anything when a prize asteroid exists; PrizeEvade then applies its own state
		// check.
		if(currentPrizeAsteroid != null)
		{
			PrizeEvade();
		}
	}

	public void SmallExplosion()
	{
		if(currentPrizeAsteroid != null)
		{
			// Only a FLYING asteroid reacts, so explosions after an evade or a big explosion are
			// ignored.
			if(currentPrizeAsteroid.state == AsteroidState.FLYING)
			{
				currentPrizeAsteroid.SmallExplosion();
			}
		}
	}

	public void BigExplosion()
	{
		if(currentPrizeAsteroid != null)
		{
			if(currentPrizeAsteroid.state == AsteroidState.FLYING)
			{
				currentPrizeAsteroid.BigExplosion();
				// The big explosion sets the asteroid to DESTROYED, so later calls here stop at
				// the FLYING check.
				HideAsteroidHPBar();
			}
		}
	}

	public void PrizeEvade()
	{
		if(currentPrizeAsteroid != null)
		{
			if(currentPrizeAsteroid.state == AsteroidState.FLYING)
			{
				// Evade moves the asteroid to EVADING, which blocks any further command from this
				// class.
				currentPrizeAsteroid.Evade();
				HideAsteroidHPBar();
			}
		}

		// Whether or not an asteroid was there, a meteorite fight flagged in GameProperties gets
		// its bar back.
		if (GameProperties.instance.meteoriteState == true)
		{
			RestoreMeteoriteHPBar();
		}
	}

	public void SkipClaim()
	{
		if(currentPrizeAsteroid != null)
		{
			if(currentPrizeAsteroid.state == AsteroidState.FLYING)
			{
				// Unlike Evade, Hide leaves the state at FLYING.
				currentPrizeAsteroid.Hide();
				HideAsteroidHPBar();
			}
		}

		if (GameProperties.instance.meteoriteState == true)
		{
			RestoreMeteoriteHPBar();
		}
	}

	public void HideMeteorite()
	{
		if(currentMeteorite != null)
		{
			// A meteorite can be hidden or vanished only while IN_FIGHT, and restored only from
			// HIDE.
			if(currentMeteorite.state == MeteoriteState.IN_FIGHT)
			{
				currentMeteorite.Hide();
			}
		}
	}

	public void VanishMeteorite()
	{
		if(currentMeteorite != null)
		{
			if(currentMeteorite.state == MeteoriteState.IN_FIGHT)
			{
				currentMeteorite.Vanish();
			}
		}
	}

	public void RestoreMeteorite()
	{
		if(currentMeteorite != null)
		{
			if(currentMeteorite.state == MeteoriteState.HIDE)
			{
				currentMeteorite.Restore();
			}
		}
	}

	public void SetAsteroidHPBar(float value)
	{
		asteroidHPBar.SetHP(value);
	}

	public void SetMeteoriteHPBar(float value, bool showBar)
	{
		meteoriteHPBar.gameObject.SetActive(showBar);
		meteoriteHPBar.SetHP(value);
		// A value of exactly 0 hides the bar even when showBar is true.
		if (value == 0)
		{
			HideMeteoriteHPBar();
		}
	}

	/// <summary>
	/// Assumes NewMeteorite has already stored a meteorite.
	/// </summary>
	public void DestroyMeteorite()
	{
		currentMeteorite.DestroyMeteorite();
	}

	public void ShowAsteroidHP()
	{
		asteroidHPBar.gameObject.SetActive(true);
		asteroidHPBar.SetHP(1f);
		meteoriteHPBar.gameObject.SetActive(false);
	}

	public void HideAsteroidHPBar()
	{
		asteroidHPBar.gameObject.SetActive(false);
	}

	public void ShowMeteoriteHPBar()
	{
		meteoriteHPBar.gameObject.SetActive(true);
		// Resets the asteroid bar to full before hiding it.
		asteroidHPBar.SetHP(1f);
		asteroidHPBar.gameObject.SetActive(false);
	}

	public void RestoreMeteoriteHPBar()
	{
		meteoriteHPBar.gameObject.SetActive(true);
		asteroidHPBar.gameObject.SetActive(false);
	}

	public void HideMeteoriteHPBar()
	{
		meteoriteHPBar.gameObject.SetActive(false);
	}
}
