using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one popup at a time (title, message, an optional button and an optional countdown), the
/// login panel, the offerwall suggestion, the share dialog and the loading screen.
/// </summary>
public class PopupsManager : MonoBehaviour {

	public enum State { EXIT, OK, RECONNECT }

	public static PopupsManager instance;

	public State state;

	public GameObject popup;
	public Text titleText;
	public Text messageText;
	public GameObject button;
	public Text buttonText;
	public Text timerText;

	public GameObject loginPanel;
	public GameObject offerwallPanel;
	public GameObject sharePanel;
	public Text shareLinkText;

	public GameObject loadingScreen;
	public LoadingBar loadingBar;

	// The popup, the login panel and the offerwall suggestion each keep what their button sends.
	private GameObject target;
	private string method;
	private GameObject loginTarget;
	private string loginMethod;
	private GameObject offerwallTarget;
	private string offerwallMethod;
	private float timer;

	protected void Awake() {
		instance = this;
	}

	protected void Update() {
		// The loading screen goes once the bar has (almost) reached its full width.
		if(loadingScreen.activeSelf && loadingBar.targetPosition >= 1f
			&& loadingBar.transform.localPosition.x >= 0.99f * loadingBar.GetComponent<RectTransform>().sizeDelta.x)
		{
			loadingScreen.SetActive(false);
		}

		if(timerText.gameObject.activeSelf && timer > 0f)
		{
			timer = Mathf.Max(0f, timer - Time.deltaTime);
			ShowTimer();
		}
	}

	public void ShowPopup(State state, string title, string message, bool showButton = false, string buttonText = "", GameObject target = null, string method = "", bool showTimer = false, float seconds = 0f) {
		this.state = state;
		this.target = target;
		this.method = method;

		popup.SetActive(true);
		titleText.text = title;
		messageText.text = message;
		button.SetActive(showButton);
		this.buttonText.text = buttonText;

		timer = seconds;
		timerText.gameObject.SetActive(showTimer);
		ShowTimer();
	}

	/// <summary>
	/// The popup's button, while it shows: sends its method to its target.
	/// </summary>
	public void OnButton() {
		if(popup.activeSelf && button.activeSelf)
			target.SendMessage(method);
	}

	public void HidePopup() {
		popup.SetActive(false);
		loginPanel.SetActive(false);
		offerwallPanel.SetActive(false);
		sharePanel.SetActive(false);
	}

	public void SetPartitionsLoadingBar(int partitions) {
		loadingBar.SetPartitionsCant(partitions);
	}

	public void LoadPartitionLoadingBar() {
		loadingBar.LoadPartition();
	}

	public void ShowPopupLogin(GameObject target, string method) {
		loginTarget = target;
		loginMethod = method;
		loginPanel.SetActive(true);
	}

	/// <summary>
	/// The login panel's OK: the email entered becomes the account and the login's method is sent.
	/// </summary>
	public void Login(string email) {
		if(!loginPanel.activeSelf)
			return;
		GameProperties.instance.userEmail = email;
		loginPanel.SetActive(false);
		loginTarget.SendMessage(loginMethod);
	}

	public void ShowOfferwallSuggestion(GameObject target, string method) {
		offerwallTarget = target;
		offerwallMethod = method;
		popup.SetActive(false);
		offerwallPanel.SetActive(true);
	}

	public void OpenOfferwall() {
		Advertising.instance.ShowOfferwall();
	}

	public void CloseOfferwallSuggestion() {
		if(!offerwallPanel.activeSelf)
			return;
		offerwallPanel.SetActive(false);
		offerwallTarget.SendMessage(offerwallMethod);
	}

	public void ShowShareDialog() {
		shareLinkText.text = FindObjectOfType<GenerateReferralLink>().referralLink;
		sharePanel.SetActive(true);
	}

	private void ShowTimer() {
		int seconds = Mathf.CeilToInt(timer);
		timerText.text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}
}
