/*
 * Turns game events into scene animation by forwarding each call to the asteroid generator, the
 * ship and the camera shake, and keeps state set to the target being fought. The three references
 * are looked up once in Awake, so each must already exist in the scene before any other method
 * here runs. Several shooting methods pick their closing state from
 * GameProperties.instance.meteoriteState and bring the meteorite back when that flag is true.
 * Delayed ship actions are started with Unity's Invoke by method name, so they run after the
 * explosion or evade has begun.
 */
using UnityEngine;

public class AnimationManager : MonoBehaviour {

    AsteroidGenerator asteroidGenerator;
    Ship ship;

    /// <summary>
    /// Starts as FLYING in Awake; afterwards only FIGHTING_ASTEROID and FIGHTING_METEORITE are
    /// assigned here, and EvadePrize acts only in FIGHTING_ASTEROID.
    /// </summary>
    public AnimationManagerState state;


    CameraBehaviour cameraShake;

    protected void Awake()
    {
        cameraShake = FindObjectOfType<CameraBehaviour>();
        asteroidGenerator = FindObjectOfType<AsteroidGenerator>();
        ship = FindObjectOfType<Ship>();

        state = AnimationManagerState.FLYING;
    }

    //El premio llega como un asteroide, el saldo sigue igual hasta que lo arpunea correctamente
    public void InstancePrizeAsteroid()
    {
        asteroidGenerator.NewAsteroidPrize();

        ship.FightAsteroid();

        state = AnimationManagerState.FIGHTING_ASTEROID;

        // HideMeteorite also assigns FIGHTING_ASTEROID, so the state ends the same; the meteorite
        // is hidden while the prize asteroid is fought.
        HideMeteorite();
        
    }

    public void InstancePrizeMeteorite()
    {
        asteroidGenerator.NewMeteorite();
        // The new meteorite's bar is set to 1 with showBar false, so it starts full but not shown.
        SetMeteoriteHP(1f, false);

        state = AnimationManagerState.FIGHTING_METEORITE;
    }

    public void ShotMissiles()
    {
        ship.ShootMissile();
    }

    public void HideMeteorite()
    {
        asteroidGenerator.HideMeteorite();
        state = AnimationManagerState.FIGHTING_ASTEROID;
    }

    public void RestoreMeteorite()
    {
        asteroidGenerator.RestoreMeteorite();
        state = AnimationManagerState.FIGHTING_METEORITE;
    }

    public void SetMeteoriteHP(float value, bool showBar = true)
    {
        asteroidGenerator.SetMeteoriteHPBar(value, showBar);
    }


    public void DestroyMeteorite()
    {

        // Only DestroyMeteorite shakes the camera; VanishMeteorite removes the meteorite without
        // the shake.
        cameraShake.Shake();

        asteroidGenerator.DestroyMeteorite();
    }

    public void VanishMeteorite()
    {
        asteroidGenerator.VanishMeteorite();
    }

    public void WinPrize()
    {

        ship.Win();

    }

    public void ShootForTakePrize()
    {
        cameraShake.Shake();

        ship.Shoot();

        // Win runs by name 1.5 seconds later, so the ship's win plays after the big explosion
        // started on the next line.
        ship.Invoke("Win", 1.5f);
        asteroidGenerator.BigExplosion();

        //Vuelve a su estado, si el meteorito sigue en el campo se pone en modo FIGHTING_METEORITE
        if (GameProperties.instance.meteoriteState)
        {
            state = AnimationManagerState.FIGHTING_METEORITE;

            // The meteorite hidden during the prize fight is brought back together with its HP
            // bar.
            asteroidGenerator.RestoreMeteorite();
            asteroidGenerator.ShowMeteoriteHPBar();
        }
        else
        {
            state = AnimationManagerState.FIGHTING_ASTEROID;
        }
    }

    public void ShootForDoubleDestroy()
    {
        cameraShake.Shake();

        ship.Shoot();

        asteroidGenerator.BigExplosion();

        //Vuelve a su estado, si el meteorito sigue en el campo se pone en modo FIGHTING_METEORITE
        if (GameProperties.instance.meteoriteState)
        {
            state = AnimationManagerState.FIGHTING_METEORITE;

            asteroidGenerator.RestoreMeteorite();
            asteroidGenerator.ShowMeteoriteHPBar();
        }
        else
        {
            state = AnimationManagerState.FIGHTING_ASTEROID;
        }
    }

    public void ShootForDoublePrizeHit()
    {
        ship.Shoot();

        asteroidGenerator.SmallExplosion();

        // The hit only sets the asteroid's bar to 0.5 and changes no state, so the fight continues
        // until a later call ends it.
        asteroidGenerator.SetAsteroidHPBar(0.5f);
    }


    public void ShootForDoublePrizeMiss()
    {
        ship.Shoot();

        asteroidGenerator.PrizeEvade();

        // The ship evades 0.4 seconds after the shot; unlike the take and destroy paths, the
        // meteorite returns here without showing its HP bar.
        ship.Invoke("EvadeAsteroid", 0.4f);

        //Vuelve a su estado, si el meteorito sigue en el campo se pone en modo FIGHTING_METEORITE
        if (GameProperties.instance.meteoriteState)
        {
            state = AnimationManagerState.FIGHTING_METEORITE;

            asteroidGenerator.RestoreMeteorite();
        }
        else
        {
            state = AnimationManagerState.FIGHTING_ASTEROID;
        }

        asteroidGenerator.HideAsteroidHPBar();
    }

    public void EvadePrize()
    {
        // Outside FIGHTING_ASTEROID the call does nothing; inside it, the claim is skipped and
        // FightAsteroid runs again 4 seconds later.
        if (state == AnimationManagerState.FIGHTING_ASTEROID)
        {
            ship.Invoke("FightAsteroid", 4f);
            asteroidGenerator.SkipClaim();
        }
    }
}
