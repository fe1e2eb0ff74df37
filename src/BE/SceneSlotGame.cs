/*
 * Runs one slot round. A spin draws a result through SlotGame. A regular symbol (index below 5)
 * sets win, shown as an asteroid, which claim pays and double gambles; OCTOPUS asks the server to
 * start the meteorite event, and MISSILE fires at it. Server replies return through the public
 * callbacks PrepareMeteorite, MeteoriteDamaged, PayFinished, PayFiled and UpdateRanking. Session
 * values live in GameProperties; this class keeps only the waiting prize, the amount sent for
 * payment and the missiles in flight. Update counts down the lock and the event time and keeps the
 * claim marks in step with claims.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BE {

	/// <summary>
	/// The slot scene's controller: spins, the prize waiting as an asteroid to be claimed or
	/// doubled, free spins, claims, the meteorite event, ranking and sharing.
	/// </summary>
	public class SceneSlotGame : MonoBehaviour {

		public static string currentBundleVersion = "1.0";

		public static SceneSlotGame instance;

		public FreeSpinLight[] freeSpinLights;
		public ClaimSimbolEffect[] claimSymbols;
		public Text winText;
		public GameObject missText;
		public GameObject rankingPanel;
		public Text[] rankingTexts;

		private SlotGame slotGame;
		private AnimationManager animationManager;
		private AsteroidGenerator asteroidGenerator;
		private FrenzyMode frenzyMode;
		private RadioNumbers radioNumbers;
		private SlotShineEffect slotShine;
		private DoubleButtonManager doubleButton;
		private Advertising advertising;

		/// <summary>
		/// While win is above zero the prize waits and spins are refused. claimedWin keeps the
		/// amount sent for payment so PayFiled can restore it.
		/// </summary>
		private float win;
		private float claimedWin;
		/// <summary>
		/// meteoriteFullHP is the HP when the octopus was shown, used as the denominator of the HP
		/// bar fraction.
		/// </summary>
		private int meteoriteFullHP;
		private bool meteoriteShown;
		// Each missile in flight hits with the type and damage of the spin that fired it.
		private Queue<ChancesTable.Missile> missilesInFlight = new Queue<ChancesTable.Missile>();

		/// <summary>
		/// Start relies on these lookups and on ConnectionManager.instance, so those objects must
		/// be in the scene.
		/// </summary>
		protected void Awake() {
			instance = this;
			slotGame = FindObjectOfType<SlotGame>();
			animationManager = FindObjectOfType<AnimationManager>();
			asteroidGenerator = FindObjectOfType<AsteroidGenerator>();
			frenzyMode = FindObjectOfType<FrenzyMode>();
			radioNumbers = FindObjectOfType<RadioNumbers>();
			slotShine = FindObjectOfType<SlotShineEffect>();
			doubleButton = FindObjectOfType<DoubleButtonManager>();
			advertising = FindObjectOfType<Advertising>();
		}

		protected void Start() {
			ConnectionManager.instance.CheckUser();
			advertising.ShowBanner();
			ShowWin();
		}

		protected void Update() {
			GameProperties properties = GameProperties.instance;

			// When the lock ends the account is asked again, which reopens the slot.
			if(properties.timeUntilUnlock > 0f) {
				// Clamping to 0 makes the equality test pass on exactly one frame. For example,
				// 0.01 left with deltaTime 0.02 gives max(0, -0.01) = 0, and the account is
				// checked once.
				properties.timeUntilUnlock = Mathf.Max(0f, properties.timeUntilUnlock - Time.deltaTime);
				if(properties.timeUntilUnlock == 0f)
					ConnectionManager.instance.CheckUser();
			}

			if(properties.meteoriteState)
				properties.meteoriteTime -= Time.deltaTime;
			// The octopus leaves when its time runs out or when the account check ends the event;
			// one hidden behind a prize asteroid comes back to vanish.
			if(meteoriteShown && (!properties.meteoriteState || properties.meteoriteTime <= 0f)) {
				animationManager.RestoreMeteorite();
				animationManager.VanishMeteorite();
				animationManager.SetMeteoriteHP(0f, false);
				EndMeteorite();
			}

			for(int i = 0; i < claimSymbols.Length; i++) {
				// With claims = 2, marks 0 and 1 are active, and only mark 1, the last one
				// remaining, gets SetActive(true).
				claimSymbols[i].gameObject.SetActive(i < properties.claims);
				claimSymbols[i].SetActive(i == properties.claims - 1);
			}
		}

		public void OnButtonSpin() {
			GameProperties properties = GameProperties.instance;
			if(properties.timeUntilUnlock > 0f || win > 0f) {
				Debug.Log("Spin refused: " + (win > 0f ? "a prize waits" : "the slot is closed"));
				return;
			}

			if(properties.freeSpins > 0) {
				properties.freeSpins--;
				SetFreeSpins();
			}
			else {
				advertising.ShowInterstitial();
			}

			// frenzy is read before this spin's IncreaseBar, so the multiplier follows the mode
			// the spin started in.
			bool frenzy = properties.inFrenzyMode;
			slotGame.ApplyResult();
			slotGame.CheckWin();
			frenzyMode.IncreaseBar();
			radioNumbers.StartAnimation();

			if(slotGame.winSymbol < 5) {
				// For example, a prize amount of 10 during frenzy becomes 10 ×
				// FrenzyMode.FRENZY_MULTIPLIER. Outside frenzy it stays 10.
				win = slotGame.prize.amount * (frenzy ? FrenzyMode.FRENZY_MULTIPLIER : 1);
				ShowWin();
				animationManager.InstancePrizeAsteroid();
				asteroidGenerator.ShowAsteroidHP();
				slotShine.Play();
			}
			else if(slotGame.winSymbol == 5 && !properties.meteoriteState) {
				ConnectionManager.instance.SendMeteoriteLevel();
			}
			else if(slotGame.winSymbol == 6 && properties.meteoriteState) {
				// The missile is queued before the shot animation so that OnMissileImpact takes
				// impacts in firing order.
				missilesInFlight.Enqueue(slotGame.winMissile);
				animationManager.ShotMissiles();
			}
		}

		public void OnButtonClaim() {
			if(win <= 0f) {
				Debug.Log("Nothing to claim");
				return;
			}
			animationManager.ShootForTakePrize();
			Claim();
		}

		/// <summary>
		/// The first hit doubles the prize and makes the next double the second one; a hit on the
		/// second destroys the asteroid and claims the prize. A miss loses it.
		/// </summary>
		public void OnButtonDouble() {
			if(win <= 0f) {
				Debug.Log("Nothing to double");
				return;
			}

			ChancesTable.DoubleResult result = ChancesTable.instance.CalculateDoubleChance();
			if(!result.win) {
				animationManager.ShootForDoublePrizeMiss();
				missText.SetActive(true);
				EndRound();
				return;
			}

			win *= result.multiplier;
			ShowWin();
			// The second-double flag lives on DoubleButtonManager. For example, win 10 with
			// multiplier 2 becomes 20 and the flag is set; a second hit makes 40 and claims it.
			if(doubleButton.secondDouble) {
				animationManager.ShootForDoubleDestroy();
				Claim();
			}
			else {
				animationManager.ShootForDoublePrizeHit();
				doubleButton.secondDouble = true;
			}
		}

		private void Claim() {
			// claimedWin is set before EndRound clears win, and Pay is sent last.
			claimedWin = win;
			EndRound();
			ConnectionManager.instance.Pay(claimedWin);
		}

		private void EndRound() {
			win = 0f;
			// The flag is reset so the next prize starts again at its first double.
			doubleButton.secondDouble = false;
			ShowWin();
		}

		/// <summary>
		/// After the account check: a prize that still waits stays to be claimed or doubled.
		/// </summary>
		public void PayFinished() {
			ShowWin();
		}

		public void PayFiled() {
			win = claimedWin;
			ShowWin();
		}

		public void SetFreeSpins() {
			for(int i = 0; i < freeSpinLights.Length; i++) {
				// Light i is on while i < freeSpins. With 2 free spins, lights 0 and 1 are on and
				// light 2 is off.
				if(i < GameProperties.instance.freeSpins)
					freeSpinLights[i].TurnOn();
				else
					freeSpinLights[i].TurnOff();
			}
		}

		public void LoginForPayment() {
			ConnectionManager.instance.PayAffterLogin();
		}

		public void LoginForMeteorite() {
			ConnectionManager.instance.SendMeteoriteLevel();
		}

		public void CancelLogin() {
			GameProperties.instance.userEmail = string.Empty;
			FindObjectOfType<LoginButtonManager>().Init();
		}

		public void PrepareMeteorite(JSONObject data) {
			GameProperties properties = GameProperties.instance;
			properties.meteoriteState = true;
			// time_remaining and energy_remaining are read as numbers, and block_id as a string.
			// The HP is cast to int.
			properties.meteoriteTime = data["time_remaining"].n;
			properties.meteoriteHP = (int)data["energy_remaining"].n;
			properties.meteoriteServerID = data["block_id"].str;
			ShowMeteorite();
		}

		public void RestoreMeteorite(JSONObject data) {
			ShowMeteorite();
		}

		private void ShowMeteorite() {
			// For example, with 200 HP at show time, a reply of 50 sets the bar to 50 / 200 =
			// 0.25.
			meteoriteFullHP = GameProperties.instance.meteoriteHP;
			meteoriteShown = true;
			animationManager.InstancePrizeMeteorite();
			animationManager.SetMeteoriteHP(1f);
		}

		public void MeteoriteDamaged(JSONObject data) {
			// A failed request arrives as null data, and a reply with success 0 changes nothing.
			if(data == null || data["success"].n == 0f)
				return;

			GameProperties.instance.meteoriteHP = (int)data["energy_remaining"].n;
			animationManager.SetMeteoriteHP((float)GameProperties.instance.meteoriteHP / meteoriteFullHP);
			PopupsManager.instance.HidePopup();

			if(GameProperties.instance.meteoriteHP <= 0) {
				animationManager.DestroyMeteorite();
				EndMeteorite();
			}
		}

		public void OnMissileImpact() {
			// A missile fired before its event ended has nothing left to hit.
			ChancesTable.Missile missile;
			// With the queue empty, for instance after EndMeteorite cleared it, the impact sends
			// nothing. The missile type is sent one-based.
			if(missilesInFlight.TryDequeue(out missile))
				ConnectionManager.instance.MeteoriteDamage((int)missile.type + 1, missile.damage);
		}

		private void EndMeteorite() {
			meteoriteShown = false;
			missilesInFlight.Clear();
			GameProperties.instance.meteoriteState = false;
			GameProperties.instance.meteoriteTime = 0f;
			GameProperties.instance.meteoriteHP = 0;
			GameProperties.instance.meteoriteServerID = string.Empty;
		}

		public void UpdateRanking(JSONObject data) {
			rankingPanel.SetActive(true);
			JSONObject ranking = data["ranking"];
			for(int i = 0; i < rankingTexts.Length; i++) {
				// Rows beyond the ranking's length are blanked. For example, row 0 reads "1. user
				// 500 SAT".
				rankingTexts[i].text = i < ranking.Count ? (i + 1) + ". " + ranking[i]["user"].str + "  " + ranking[i]["amount"].n + " SAT" : string.Empty;
			}
		}

		public void HideRanking() {
			rankingPanel.SetActive(false);
		}

		public void CopyToClipboard() {
			GUIUtility.systemCopyBuffer = FindObjectOfType<GenerateReferralLink>().referralLink;
		}

		public void ShareToFacebook() {
			Application.OpenURL(GameProperties.instance.facebookLink);
		}

		private void ShowWin() {
			// The win text shows "WIN 20 SAT" for a win of 20 and is empty at zero.
			winText.text = win > 0f ? "WIN " + win + " SAT" : string.Empty;
		}
	}
}
