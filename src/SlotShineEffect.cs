using UnityEngine;
using UnityStandardAssets.Utility;

public class SlotShineEffect : MonoBehaviour
{
	private AutoMoveAndRotate[] shines;

	protected void Awake()
	{
		shines = transform.GetComponentsInChildren<AutoMoveAndRotate>();
	}

	/// <summary>
	/// Restarts every child shine from its reset state and stops them after 5 seconds; a second
	/// Play inside that window cancels the earlier Stop.
	/// </summary>
	public void Play()
	{
		for(int x = 0; x < shines.Length; x++)
		{
			shines[x].Reset();
			shines[x].enabled = true;
		}
		CancelInvoke("Stop");
		Invoke("Stop", 5f);
	}

	protected void Stop()
	{
		for(int x = 0; x < shines.Length; x++)
		{
			shines[x].enabled = false;
		}
	}
}
