/*
 * Keeps a share button clickable only while a user email is set; clicking plays a sound and opens
 * the share dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReferalButton : MonoBehaviour {
	protected Button button;

	protected void Awake()
	{
		button = GetComponent<Button>();
	}

	protected void Update()
	{
		// Rechecked every frame, so the button follows email changes.
		button.interactable = GameProperties.instance.userEmail.Length > 0;
	}

	public void Referal () {
		BE.BEUtil.instance.SoundPlay(SoundIndex.OPTION);
		PopupsManager.instance.ShowShareDialog();
	}
}
