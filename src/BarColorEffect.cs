using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// During frenzy mode it cycles the bar through the palette, and restores the original color once
/// frenzy ends.
/// </summary>
public class BarColorEffect : MonoBehaviour 
{
	//Paleta de colores
	public Gradient palette;
	//Suavidad entre los cambios
	public float smooth;
	//Contador de tiempo
	private float time;

	//Color original y color agregado
	private Color originalColor;
	private Color effectColor;

	public Image BarGlow;

	public ParticleSystem fireEffect;


	void Awake()
	{
		originalColor = this.gameObject.GetComponent<Image>().color;
	}

	void Update () 
	{
		if(GameProperties.instance.inFrenzyMode)
		{
			// The time value grows without limit. time % 1 keeps each gradient sample in 0..1, so
			// a smooth of 0.5 gives one cycle every 2 seconds.
			time += smooth * Time.deltaTime;

			//Evaluacion de la paleta de colores
			effectColor = palette.Evaluate(time % 1);

			//Asignacion de black button color
			this.gameObject.GetComponent<Image>().color = effectColor;

			//Asignacion de bar click glow
			effectColor.a = 0.6f;
			BarGlow.color = effectColor;

			//Asignacion de la particula de fuego en el pico
			fireEffect.startColor = effectColor;

		}
		else if(this.gameObject.GetComponent<Image>().color != originalColor)
		{
			// This runs once per frenzy exit, because the color then matches. The glow comes back
			// at the bar's full alpha.
			this.gameObject.GetComponent<Image>().color = originalColor;
			BarGlow.color = originalColor;

			fireEffect.startColor = originalColor;
		}
	}
}
