using UnityEngine;

/// <summary>
/// The event's octopus. It fights while IN_FIGHT and steps aside (HIDE) while a prize asteroid is
/// fought; when it vanishes or is destroyed it leaves the scene shortly after.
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

	public void Hide()
	{
		state = MeteoriteState.HIDE;
		animator.SetBool("Hide", true);
	}

	public void Vanish()
	{
		Hide();
		Destroy(gameObject, 2f);
	}

	public void Restore()
	{
		ShowUp();
	}

	public void DestroyMeteorite()
	{
		state = MeteoriteState.HIDE;
		animator.SetBool("Destroyed", true);
		Destroy(gameObject, 2f);
	}
}
