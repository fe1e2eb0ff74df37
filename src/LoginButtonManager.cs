using UnityEngine;

/// <summary>
/// The login button: shown by Init while no account is set, it opens the login popup and asks the
/// account state once an email is entered. It hides itself as soon as an email is set.
/// </summary>
public class LoginButtonManager : MonoBehaviour {

	public GameObject button;

	public void Init() {
		button.SetActive(true);
	}

	public void Login() {
		PopupsManager.instance.ShowPopupLogin(ConnectionManager.instance.gameObject, "CheckUser");
	}

	protected void Update() {
		if(button.activeSelf && GameProperties.instance.userEmail.Length > 0)
			button.SetActive(false);
	}
}
