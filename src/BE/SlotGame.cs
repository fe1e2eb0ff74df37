using UnityEngine;
using UnityEngine.UI;

namespace BE {

	/// <summary>
	/// The seven reels. ApplyResult draws a result from ChancesTable and shows its combination;
	/// CheckWin reads the leading symbol and how many reels in a row show it.
	/// </summary>
	public class SlotGame : MonoBehaviour {

		public static SlotGame instance;

		public Text[] reels;
		public string[] symbolNames;

		public ChancesTable.Prize prize;
		public ChancesTable.Meteorite winMeteorite;
		public ChancesTable.Missile winMissile;

		public int winSymbol;
		public int winCount;

		private int[] symbols = new int[7];
		private Estadisticas estadisticas;

		protected void Awake() {
			instance = this;
			estadisticas = FindObjectOfType<Estadisticas>();
		}

		public void ApplyResult() {
			ChancesTable.CombinationResult result = ChancesTable.instance.GetResult();
			prize = result.prize;
			winMeteorite = result.meteorite;
			winMissile = result.missile;

			for(int i = 0; i < symbols.Length; i++) {
				symbols[i] = result.combination[i];
				reels[i].text = symbolNames[symbols[i]];
			}
		}

		public void CheckWin() {
			winSymbol = symbols[0];
			winCount = 1;
			while(winCount < symbols.Length && symbols[winCount] == winSymbol)
				winCount++;

			if(estadisticas != null) {
				estadisticas.AddJugada();
				if(winSymbol < 5)
					estadisticas.AddGanada(winSymbol, winCount);
			}
		}
	}
}
