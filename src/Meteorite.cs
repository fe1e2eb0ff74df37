using UnityEngine;

/// <summary>
/// The event's octopus. It fights while IN_FIGHT; it hides when it vanishes or is destroyed, and
/// leaves the scene shortly after.
/// </summary>
public class Meteorite : MonoBehaviour
{
	public MeteoriteState state;

	private Animator animator;

	protected void Awake()
	{
		animator = GetComponent<Animator>();
	}

	public void ShowUp()
	{
		state = MeteoriteState.IN_FIGHT;
		animator.SetBool("Hide", false);
	}

	public void Vanish()
	{
		state = MeteoriteState.HIDE;
		animator.SetBool("Hide", true);
		Destroy(gameObject, 2f);
	}

	public void Restore()
	{
		state = MeteoriteState.IN_FIGHT;
		animator.SetBool("Hide", false);
	}

	public void DestroyMeteorite()
	{
		state = MeteoriteState.HIDE;
		animator.SetBool("Destroyed", true);
		Destroy(gameObject, 2f);
	}
}
