/*
 * Keeps one shared table of odds and draws slot results from it. SetTable fills the prize,
 * meteorite and missile lists and the special and multiplier odds from JSON. Init fills the fixed
 * symbol patterns for each result type. Both must run before GetResult, which picks a result by
 * weighted draw, then picks one of that result's patterns and expands it into a seven-symbol line.
 * CalculateDoubleChance separately rolls a win against the multiplier odds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChancesTable {

	/// <summary>
	/// Created on the first read of instance; nothing here resets it.
	/// </summary>
	protected static ChancesTable _instance;

	/// <summary>
	/// Stays 1 until an entry with id 2 is loaded, so CalculateDoubleChance returns a multiplier of
	/// 1 before then.
	/// </summary>
	protected float multiplierFactor = 1.0f;
	/// <summary>
	/// Defaults to 0, so before loading CalculateDoubleChance never reports a win, since
	/// Random.value is never below 0.
	/// </summary>
	protected float multiplierChanceFactor;

	/// <summary>
	/// Both default to 0, which means no meteorite or missile result can happen until ids 5 and 6
	/// are loaded.
	/// </summary>
	protected float meteoriteChance;
	protected float missileChance;

	protected string multiplierName = string.Empty;
	protected List<Prize> prizes;
	/// <summary>
	/// Each int[] is {symbol, count}: GenerateCombination repeats the symbol count times at the
	/// start of the line.
	/// </summary>
	protected Dictionary<PrizeType, List<int[]>> _prizesCombination;
	protected List<Meteorite> meteorites;
	protected Dictionary<MeteoriteType, List<int[]>> _meteoritesCombination;
	protected List<Missile> missiles;
	protected Dictionary<MissileType, List<int[]>> _missilesCombination;

	public ChancesTable() {
		prizes = new List<Prize>();
		_prizesCombination = new Dictionary<PrizeType, List<int[]>>();

		meteorites = new List<Meteorite>();
		_meteoritesCombination = new Dictionary<MeteoriteType, List<int[]>>();

		missiles = new List<Missile>();
		_missilesCombination = new Dictionary<MissileType, List<int[]>>();
	}

	/// <summary>
	/// Must run before any GetResult, because the draw methods index these dictionaries by type and
	/// throw KeyNotFoundException for a missing key.
	/// </summary>
	public void Init() {
		BuildCombinations();
	}

	public static ChancesTable instance {
		get { 
			if(_instance != null)
				return _instance;
			else
				_instance = new ChancesTable();

			return _instance;
		}
	}

	/// <summary>
	/// Each element is routed by its numeric id, and elements with other ids are ignored. Ids 5 and
	/// 6 carry a single probability in their first value.
	/// </summary>
	public void SetTable(JSONObject data){
		
		#region Prizes
		for (int i = 0; i < data.Count; i++) {
			if (data[i]["id"].n == 1) {
				SetPrizesTable (data [i]);
			}
			if (data[i]["id"].n == 2) {
				SetMultiplierTable (data [i]);
			}
			if (data[i]["id"].n == 3) {
				SetMeteoriteTable (data [i]);
			}
			if (data[i]["id"].n == 4) {
				SetMissileTable (data [i]);
			}
			if (data[i]["id"].n == 5) {
				meteoriteChance = data [i]["values"] [0] ["p"].n;
			}
			if (data[i]["id"].n == 6) {
				missileChance = data [i]["values"] [0] ["p"].n;
			}
		}
		#endregion
	}

	/// <summary>
	/// Turns the eight "p" weights into back-to-back [bottom, top) ranges. For example 0.5, 0.3 and
	/// 0.2 give [0,0.5), [0.5,0.8) and [0.8,1.0). The weights should add up to 1, because a draw
	/// above the last top goes to the last prize.
	/// </summary>
	private void SetPrizesTable(JSONObject data){
		float bottomRange = 0.0f;
		float topRange = 0.0f;

		// The loop index is cast to PrizeType, so the i-th JSON value is paired with the enum
		// member whose value is i and with that member's patterns.
		for (int i = 0; i < 8; i++) {
			Prize prize = new Prize ();
			prize.type = (PrizeType)i;
			topRange += data ["values"] [i] ["p"].n;
			prize.chanceRange = new float[]{ bottomRange, topRange };
			bottomRange = topRange;
			prize.amount = data ["values"] [i] ["r"].n;
			prize.name = data ["values"] [i] ["v"].str;
			prizes.Add (prize);
		}
	}

	private void SetMeteoriteTable(JSONObject data){
		float bottomRange = 0.0f;
		float topRange = 0.0f;

		// Builds the same cumulative ranges as SetPrizesTable, over five entries. The casts
		// truncate "id", "r" and "e" to int, so 2.9 becomes 2.
		for (int i = 0; i < 5; i++) {
			Meteorite meteorite = new Meteorite ();
			meteorite.type = (MeteoriteType)i;
			topRange += data ["values"] [i] ["p"].n;
			meteorite.chanceRange = new float[]{ bottomRange, topRange };
			bottomRange = topRange;
			meteorite.category = (int)(data ["values"] [i] ["id"].n);
			meteorite.amount = (int)(data ["values"] [i] ["r"].n);
			meteorite.healtPoints = (int)(data ["values"] [i] ["e"].n);
			meteorite.name = data ["values"] [i] ["v"].str;
			meteorites.Add (meteorite);
		}
	}

	private void SetMissileTable(JSONObject data){
		float bottomRange = 0.0f;
		float topRange = 0.0f;

		// Builds the same cumulative ranges over five entries, and "r" is truncated to an int
		// damage value.
		for (int i = 0; i < 5; i++) {
			Missile missile = new Missile ();
			missile.type = (MissileType)i;
			topRange += data ["values"] [i] ["p"].n;
			missile.chanceRange = new float[]{ bottomRange, topRange };
			bottomRange = topRange;
			missile.damage = (int)(data ["values"] [i] ["r"].n);
			missile.name = data ["values"] [i] ["v"].str;
			missiles.Add (missile);
		}
	}

	private void SetMultiplierTable(JSONObject data){
		// Only the second value (index 1) is read, and any other values in the entry are ignored.
		multiplierChanceFactor = data ["values"] [1] ["p"].n;
		multiplierFactor = data ["values"] [1] ["r"].n;
		multiplierName = data ["values"] [1] ["v"].str;

	}

	public struct CombinationResult
	{
		public List<int> combination;
		public Prize prize;
		public Meteorite meteorite;
		public Missile missile;
	}

	public CombinationResult GetResult() {	
		// This one draw only chooses the result family. The chosen method then makes its own
		// independent draw for the specific item.
		float chance = Random.value;
		CombinationResult r = new CombinationResult ();

		// While meteoriteState is set, the roll is tested against missileChance instead of
		// meteoriteChance. For example, with missileChance 0.1 a roll of 0.07 gives a missile and
		// a roll of 0.3 gives a normal prize.
		if (GameProperties.instance.meteoriteState) {
			if (chance < missileChance) {
				r = MissilePrize ();
			} else {
				r = NormalPrize ();
			}
		}

		else {
			if (chance < meteoriteChance) {
				r = MeteoritePrize ();
			} else {
				r = NormalPrize ();
			}
		}
		return r;
	}

	/// <summary>
	/// A draw at or above the last range's top (1, or a top that rounding left below 1) gets the
	/// last prize.
	/// </summary>
	private CombinationResult NormalPrize() {
		float x = Random.value;
		Prize p = prizes [prizes.Count - 1];
		foreach(Prize pr in prizes) {
			if(x >= pr.chanceRange[0] && x < pr.chanceRange[1]) {
				p = pr;
				break;
			}
		}
		Debug.Log ("premio: " + p.name.ToString ());
		// The int overload of Random.Range excludes its upper bound, so any index of the type's
		// pattern list can be picked. An empty list would fail here.
		int[] combination = _prizesCombination [p.type] [Random.Range (0, _prizesCombination [p.type].Count)];
		// Only the prize field is set; meteorite and missile keep their struct defaults.
		return new CombinationResult () {prize = p, combination = GenerateCombination (combination)};
	}

	private CombinationResult MeteoritePrize(){
		float x = Random.value;
		// As in NormalPrize, a draw outside every range falls back to the last entry.
		Meteorite m = meteorites [meteorites.Count - 1];
		foreach (Meteorite me in meteorites) {
			if(x >= me.chanceRange[0] && x < me.chanceRange[1]) {
				m = me;
				break;
			}
		}
		Debug.Log ("Meteorito: " + m.name.ToString ());
		// Each meteorite type has one pattern, so the index drawn is always 0.
		int[] combination = _meteoritesCombination [m.type] [Random.Range (0, _meteoritesCombination [m.type].Count)];
		return new CombinationResult () {meteorite = m, combination = GenerateCombination (combination)};
	}

	private CombinationResult MissilePrize(){
		float x = Random.value;
		Missile mi = missiles [missiles.Count - 1];
		foreach (Missile mis in missiles) {
			if(x >= mis.chanceRange[0] && x < mis.chanceRange[1]) {
				mi = mis;
				break;
			}
		}
		Debug.Log ("Missile: " + mi.name.ToString ());
		// Each missile type has one pattern, and every missile pattern uses symbol 6.
		int[] combination = _missilesCombination [mi.type] [Random.Range (0, _missilesCombination [mi.type].Count)];
		return new CombinationResult () {missile = mi, combination = GenerateCombination (combination)};
	}

	/// <summary>
	/// Builds a seven-symbol line: the first comb[1] slots hold comb[0], and each remaining slot
	/// holds (c1 + k) % 6 with k from 1 to 5. For c1 between 0 and 5 that filler never equals c1,
	/// and for c1 = 6 it ranges over 1 to 5. For example, {2, 3} gives 2, 2, 2 followed by four
	/// symbols drawn from 3, 4, 5, 0 and 1.
	/// </summary>
	private List<int> GenerateCombination(int[] comb) {
		int c1 = comb [0];
		int numC2 = comb [1];

		List<int> list = new List<int> ();
		for (int i = 0; i < 7; i++) {
			if (i < numC2) {
				list.Add (c1);
			} else {
				int val = (c1 + Random.Range (1, 6)) % 6;
				list.Add (val);
			}
		}
		return list;
	}

	public struct DoubleResult
	{
		public bool win;
		public float multiplier;
	}

	public DoubleResult CalculateDoubleChance() {		
		// Each call draws afresh and does not depend on earlier calls.
		return new DoubleResult () {
			win = Random.value < multiplierChanceFactor,
			multiplier = multiplierFactor
		};
	}

	public Dictionary<PrizeType, List<int[]>> prizesCombination {
		get { return _prizesCombination; }
	}

	/// <summary>
	/// Prize patterns lead with symbols 0 to 4, meteorites with 5 and missiles with 6, so the
	/// repeated leading symbol identifies the family. Calling this again replaces each list rather
	/// than adding to it.
	/// </summary>
	private void BuildCombinations () {
		
		/*
		 * PRIZE A COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_A] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 0, 1 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 0, 2 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 0, 3 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 1, 1 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 1, 2 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 2, 1 });
		_prizesCombination[PrizeType.PRIZE_A].Add(new int[]{ 3, 1 });

		/*
		 * PRIZE B COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_B] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_B].Add(new int[]{ 0, 4 });
		_prizesCombination[PrizeType.PRIZE_B].Add(new int[]{ 1, 3 });
		_prizesCombination[PrizeType.PRIZE_B].Add(new int[]{ 2, 2 });
		_prizesCombination[PrizeType.PRIZE_B].Add(new int[]{ 4, 1 });

		/*
		 * PRIZE C COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_C] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_C].Add(new int[]{ 1, 4 });
		_prizesCombination[PrizeType.PRIZE_C].Add(new int[]{ 2, 3 });
		_prizesCombination[PrizeType.PRIZE_C].Add(new int[]{ 3, 2 });

		/*
		 * PRIZE D COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_D] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_D].Add(new int[]{ 0, 5 });
		_prizesCombination[PrizeType.PRIZE_D].Add(new int[]{ 2, 4 });
		_prizesCombination[PrizeType.PRIZE_D].Add(new int[]{ 3, 3 });
		_prizesCombination[PrizeType.PRIZE_D].Add(new int[]{ 4, 2 });

		/*
		 * PRIZE E COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_E] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_E].Add(new int[]{ 1, 5 });
		_prizesCombination[PrizeType.PRIZE_E].Add(new int[]{ 3, 4 });

		/*
		 * PRIZE F COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_F] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_F].Add(new int[]{ 2, 5 });
		_prizesCombination[PrizeType.PRIZE_F].Add(new int[]{ 4, 3 });

		/*
		 * PRIZE G COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_G] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_G].Add(new int[]{ 3, 5 });
		_prizesCombination[PrizeType.PRIZE_G].Add(new int[]{ 4, 4 });

		/*
		 * PRIZE H COMBINATIONS
		 */
		_prizesCombination[PrizeType.PRIZE_H] = new List<int[]>();
		_prizesCombination[PrizeType.PRIZE_H].Add(new int[]{ 4, 5 });

		/*
		 * METEORITE COMBINATIONS
		 */
		_meteoritesCombination[MeteoriteType.METEORITE_A] = new List<int[]> ();
		_meteoritesCombination[MeteoriteType.METEORITE_A].Add(new int[]{5, 1});

		_meteoritesCombination[MeteoriteType.METEORITE_B] = new List<int[]>();
		_meteoritesCombination[MeteoriteType.METEORITE_B].Add(new int[]{5, 2});

		_meteoritesCombination[MeteoriteType.METEORITE_C] = new List<int[]>();
		_meteoritesCombination[MeteoriteType.METEORITE_C].Add(new int[]{5, 3});

		_meteoritesCombination[MeteoriteType.METEORITE_D] = new List<int[]>();
		_meteoritesCombination[MeteoriteType.METEORITE_D].Add(new int[]{5, 4});

		_meteoritesCombination[MeteoriteType.METEORITE_E] = new List<int[]>();
		_meteoritesCombination[MeteoriteType.METEORITE_E].Add(new int[]{5, 5});

		/*
		 * MISSILE COMBINATIONS
		 */
		_missilesCombination[MissileType.MISSILE_A] = new List<int[]> ();
		_missilesCombination[MissileType.MISSILE_A].Add(new int[]{6, 1});

		_missilesCombination[MissileType.MISSILE_B] = new List<int[]>();
		_missilesCombination[MissileType.MISSILE_B].Add(new int[]{6, 2});

		_missilesCombination[MissileType.MISSILE_C] = new List<int[]>();
		_missilesCombination[MissileType.MISSILE_C].Add(new int[]{6, 3});

		_missilesCombination[MissileType.MISSILE_D] = new List<int[]>();
		_missilesCombination[MissileType.MISSILE_D].Add(new int[]{6, 4});

		_missilesCombination[MissileType.MISSILE_E] = new List<int[]>();
		_missilesCombination[MissileType.MISSILE_E].Add(new int[]{6, 5});
	}

	public struct Prize
	{
		public PrizeType type;
		/// <summary>
		/// Holds {bottom, top}, filled by the Set*Table methods; a draw x matches when bottom &lt;=
		/// x &lt; top.
		/// </summary>
		public float[] chanceRange;
		public float amount;
		public string name;
	}

	public struct Meteorite
	{
		public MeteoriteType type;
		public float[] chanceRange;
		public int category;
		public int healtPoints;
		public int amount;
		public string name;
	}

	public struct Missile
	{
		public MissileType type;
		public float[] chanceRange;
		public int damage;
		public string name;
	}
	
}
