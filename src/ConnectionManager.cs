/*
 * Handles the game's server conversation: version check, user session, payment, ranking and
 * meteorite requests go out through APIRequest naming a callback on this object, and each callback
 * reads the JSON reply, updates the shared GameProperties.instance fields and drives popups and
 * SceneSlotGame. On Start the chance table is loaded from a JSON string literal without waiting
 * for a reply. Reconnect restarts the chain at the version check, whose success path requests the
 * chance table. Popup buttons name methods here such as QuitGame, Reconnect or PaymentFinished, so
 * those methods must keep their names.
 */
using System;
using UnityEngine;
using BE;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ConnectionManager : MonoBehaviour {

    public const string GAME_ID = "YOUR_GAME_ID";
	public const string SOURCE = "";

	/// <summary>
	/// Each Awake overwrites it, so with several such objects the last one to wake is the one
	/// instance returns.
	/// </summary>
	public static ConnectionManager _instance;

	/// <summary>
	/// Read back from the PlayerPrefs key unique_id, or built and saved by GetUniqueID on first
	/// run, so it stays the same across sessions on one device.
	/// </summary>
	public string unique_id;

    Advertising advertising;

    string urlForUpdate;
    /// <summary>
    /// Held from Pay until CheckPayCallback sets it back to 0, so PayAffterLogin can repeat a
    /// payment interrupted by the login prompt.
    /// </summary>
    float amountToPay;


    public static ConnectionManager instance {
		get {
			return _instance;
		}
	}

	protected void Awake ()
	{
		_instance = this;

        advertising = FindObjectOfType<Advertising>();

        if (PlayerPrefs.HasKey("unique_id"))
            unique_id = PlayerPrefs.GetString("unique_id");
        else
            unique_id = GetUniqueID();
    }

	protected void Start()
	{
        // The chance table is parsed here at start from the literal in CheckTableCallback.
        PopupsManager.instance.SetPartitionsLoadingBar(1);

        CheckTableCallback();
        PopupsManager.instance.LoadPartitionLoadingBar();
    }

    public void CheckGameVersionCallback(JSONObject data)
    {
        Debug.Log("Version Data: " + data + ", CurrentBundleVersion = " + SceneSlotGame.currentBundleVersion);

        // Branch order matters: null and error_message are checked before data["version"] is read.
        if(data == null)
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "ERROR", "Connection time out", true, "Exit", gameObject, "QuitGame");
        }
        else if(data != null && data["error_message"] != null && data["error_message"].str.Length > 0)
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "ERROR", data["error_message"].str, true, "Exit", gameObject, "QuitGame");
        }
        else if(data["version"].str == SceneSlotGame.currentBundleVersion)
        {
            Debug.Log("Version Checked: " + SceneSlotGame.currentBundleVersion);
            // A matching version moves on to the chance table request, whose reply is named
            // CheckTableCallback.
            APIRequest.instance.GetChanceTableFromServer(gameObject, "CheckTableCallback");
            PopupsManager.instance.LoadPartitionLoadingBar();
            PopupsManager.instance.HidePopup();
        }
        else if(data["downloadUrl"] != null) //No es la version mas en curso
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "<color=yellow>UPDATE</color>", "New Version Available, Update is Required", true, "Update", gameObject, "UpgradeVersion");
            // The link is kept for UpgradeVersion, which the Update button names.
            urlForUpdate = data["downloadUrl"].str;
        }
        else //No hay ninguna version nueva para descargar
        {
            // With no version match and no downloadUrl, the flow continues exactly as for a
            // matching version.
            Debug.Log("Version Checked: " + SceneSlotGame.currentBundleVersion);
            APIRequest.instance.GetChanceTableFromServer(gameObject, "CheckTableCallback");
            PopupsManager.instance.LoadPartitionLoadingBar();
            PopupsManager.instance.HidePopup();
        }
    }

	public void CheckUserCallback(JSONObject data)
    {
        Debug.Log("CheckUser Callback: " + data);

        Debug.Log("Login as: " + GameProperties.instance.userEmail);

        // A failed or timed-out request gives a null reply: the player can reconnect, as after a
        // failed payment.
        if (data == null)
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.RECONNECT, "ERROR", "SERVER TIME OUT", true, "Reconnect", ConnectionManager.instance.gameObject, "Reconnect");
            return;
        }

        //Checkeo los error_messages
        if (data["error_message"] != null && data["error_message"].IsString && data["error_message"].str.Length > 0)
        {
            //Mantenimiento
            if (data["error_message"].str == "Under maintenance")
            {
                // Each matched error shows a popup and returns before any account field is read;
                // an error_message with no matching text falls through to the account block below.
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Under Maintenance", "The system is Under Maintenance\nCome back later", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            //Usuario no existe
            if (data["error_message"].str == "missing user")
            {
                // An unknown user is reset to guest defaults: no email, 3 claims, 3 free spins, no
                // lock time and no meteorite event, then the login button is set up. The early
                // return skips the account block and the referral link below.
                GameProperties.instance.userEmail = string.Empty;
                GameProperties.instance.claims = 3;
                GameProperties.instance.timeUntilUnlock = 0f;
                GameProperties.instance.facebookLink = string.Empty;
                GameProperties.instance.referalCode = string.Empty;
                GameProperties.instance.isBlacklisted = false;
                GameProperties.instance.meteoriteState = false;
                GameProperties.instance.meteoriteTime = 0f;
                GameProperties.instance.meteoriteHP = 0;
				GameProperties.instance.meteoriteServerID = string.Empty;
                GameProperties.instance.freeSpins = 3;

                SceneSlotGame.instance.SetFreeSpins();
                SceneSlotGame.instance.PayFinished();

                FindObjectOfType<LoginButtonManager>().Init();
                PopupsManager.instance.LoadPartitionLoadingBar();
                return;
            }

            if (data["error_message"].str == "missing device")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "missing timestamp")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "Missing Game Id")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "Invalid user: user is not a valid email.")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Invalid Username", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            //Blacklist
            if (data["error_message"].str == "user blacklisted")
            {

            }

            if (data["error_message"].str == "device blacklisted")
            {

            }

            if (data["error_message"].str == "country blacklisted")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "User reached limit of devices available.")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "Device reached limit of users available.")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }

            if (data["error_message"].str == "Domain invalid")
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "Error", "Unavailable Data Request", false, "Exit", ConnectionManager.instance.gameObject, "QuitGame");
                return;
            }
        }

        //Estado de la cuenta, del usuario
        if (data["tickets_remaining_device"] != null)
        {
            // Only a reply carrying tickets_remaining_device updates the session; other replies go
            // straight to the loading bar and referral link at the end.
            Debug.Log("Inicializo datos principales de la sesion del usuario");

                                                    //Reclamos
            GameProperties.instance.claims = (int)data["tickets_remaining_device"].n;

                                                    //Tiempo para cerrar la slot
            GameProperties.instance.timeUntilUnlock = (int)data["time_remaining_device"].n;
            
                                                    //Datos del usuario
            GameProperties.instance.facebookLink = data["fb_link"].str;
            GameProperties.instance.referalCode = data["ref_code"].str;

            // blacklist arrives as a number; only exactly 1 marks the user blacklisted, any other
            // value clears the flag.
            GameProperties.instance.isBlacklisted = (int)data["blacklist"].n == 1;

            // A new event is loaded only when the server reports one and none is active locally;
            // RestoreMeteorite then gets the whole reply. With no local event and a server value
            // of 0, nothing changes.
            if(data["special_event"] != null && !GameProperties.instance.meteoriteState && (int)data["special_event"].n == 1)
            {
                Debug.Log("Evento especial en curso, inicializo sus valores");
				GameProperties.instance.meteoriteState = (int)data["special_event"].n == 1;
                GameProperties.instance.meteoriteTime = (int)data["time_remaining"].n;
                GameProperties.instance.meteoriteHP = (int)data["energy_remaining"].n;
                GameProperties.instance.meteoriteServerID = data["block_id"].str;
                SceneSlotGame.instance.RestoreMeteorite(data);
            }
            else if(data["special_event"] != null && GameProperties.instance.meteoriteState)
            {
                // With an event already active, values are refreshed without calling
                // RestoreMeteorite again; a 0 from the server clears time, HP and block id.
                Debug.Log("Actualizo el estado del evento especial");
                GameProperties.instance.meteoriteState = (int)data["special_event"].n == 1;

                if (GameProperties.instance.meteoriteState)
                {
                    Debug.Log("Evento especial en curso, inicializo sus valores");
                    GameProperties.instance.meteoriteTime = (int)data["time_remaining"].n;
                    GameProperties.instance.meteoriteHP = (int)data["energy_remaining"].n;
                    GameProperties.instance.meteoriteServerID = data["block_id"].str;
                }
                else
                {
                    Debug.Log("El evento especial esta desactivado");
                    GameProperties.instance.meteoriteTime = 0f;
                    GameProperties.instance.meteoriteHP = 0;
					GameProperties.instance.meteoriteServerID = string.Empty;
                }
            }

            //Verifico si el la Slot esta vida o muerta
            if (GameProperties.instance.timeUntilUnlock > 0f) //Slot Muerta
            {
                // A positive lock time means the slot is closed and that time is passed as the
                // popup's last argument; for example 600 shows SLOT CLOSED with 600, while 0 hides
                // any popup.
                PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "SLOT CLOSED", string.Empty, false, "Exit", ConnectionManager.instance.gameObject, "QuitGame", true, GameProperties.instance.timeUntilUnlock);
            }
            else
            {
                PopupsManager.instance.HidePopup();
            }

            // Free spins are refilled to 3 only when claims are back at the full 3; otherwise the
            // current count is kept.
            if(GameProperties.instance.claims == 3)
            {
                GameProperties.instance.freeSpins = 3;
            }

            // PayFinished runs before SetFreeSpins here; the missing user branch calls them in the
            // opposite order.
            SceneSlotGame.instance.PayFinished();
            SceneSlotGame.instance.SetFreeSpins();
        }

        // Reached after any reply that did not return early, with or without account data.
        PopupsManager.instance.LoadPartitionLoadingBar();

        // The referral link is rebuilt after the session fields are set, then logged.
        FindObjectOfType<GenerateReferralLink>().BuildLink();
        print(FindObjectOfType<GenerateReferralLink>().referralLink);
    }

	public void CheckUser()
	{
		// The reply comes back through CheckUserCallback by name.
		APIRequest.instance.CheckUser(gameObject, "CheckUserCallback");
	}

	public void CheckTableCallback()
	{
        // The table is a fixed JSON literal rather than a reply argument; entry 0 feeds the normal
        // prize texts and entry 2 the meteorite prize texts, so their order in the array must be
        // kept.
        string dataString = "[{\"success\":1,\"error_message\":\"\",\"name\":\"Spin\",\"id\":1,\"type\":\"Amount\",\"values\":[{\"id\":1,\"p\":0.18,\"v\":\"15\",\"r\":15},{\"id\":2,\"p\":0.18,\"v\":\"40\",\"r\":40},{\"id\":3,\"p\":0.18,\"v\":\"50\",\"r\":50},{\"id\":4,\"p\":0.18,\"v\":\"90\",\"r\":90},{\"id\":5,\"p\":0.18,\"v\":\"160\",\"r\":160},{\"id\":6,\"p\":0.05,\"v\":\"240\",\"r\":240},{\"id\":7,\"p\":0.03,\"v\":\"400\",\"r\":400},{\"id\":8,\"p\":0.02,\"v\":\"1600\",\"r\":1600}],\"currency\":\"SAT\"},{\"success\":1,\"error_message\":\"\",\"name\":\"Double\",\"id\":2,\"type\":\"Multiplier\",\"values\":[{\"id\":2,\"p\":0.5,\"v\":\"Nothing\",\"r\":0},{\"id\":1,\"p\":0.5,\"v\":\"Double\",\"r\":2}]},{\"success\":1,\"error_message\":\"\",\"name\":\"Meteorite\",\"id\":3,\"type\":\"Block\",\"values\":[{\"e\":10,\"id\":1,\"p\":0.5,\"v\":\"Tiny\",\"r\":450},{\"e\":20,\"id\":2,\"p\":0.25,\"v\":\"Small\",\"r\":750},{\"e\":30,\"id\":3,\"p\":0.13,\"v\":\"Normal\",\"r\":950},{\"e\":50,\"id\":4,\"p\":0.08,\"v\":\"Big\",\"r\":1600},{\"e\":80,\"id\":5,\"p\":0.04,\"v\":\"Huge\",\"r\":6000}]},{\"success\":1,\"error_message\":\"\",\"name\":\"Hit\",\"id\":4,\"type\":\"Power\",\"values\":[{\"id\":1,\"p\":0.5,\"v\":\"1 Hit Damage\",\"r\":1},{\"id\":2,\"p\":0.25,\"v\":\"2 Hit Damage\",\"r\":2},{\"id\":3,\"p\":0.13,\"v\":\"3 Hit Damage\",\"r\":4},{\"id\":4,\"p\":0.08,\"v\":\"4 Hit Damage\",\"r\":6},{\"id\":5,\"p\":0.04,\"v\":\"5 Hit Damage\",\"r\":10}]},{\"success\":1,\"error_message\":\"\",\"name\":\"Meteorite Event\",\"id\":5,\"type\":\"Event\",\"values\":[{\"id\":1,\"p\":0.2,\"v\":\"Get a Meteorite\",\"r\":0},{\"id\":2,\"p\":0.8,\"v\":\"Normal Slot\",\"r\":0}]},{\"success\":1,\"error_message\":\"\",\"name\":\"Missile Event\",\"id\":6,\"type\":\"Event\",\"values\":[{\"id\":1,\"p\":0.2,\"v\":\"Get a Missile\",\"r\":0},{\"id\":2,\"p\":0.8,\"v\":\"Normal Slot\",\"r\":0}]}]";
        JSONConnector jsonConnector = new JSONConnector();
        JSONObject data = jsonConnector.ParseJSON(dataString);

        // ChancesTable is initialised before the parsed table is set on it.
        ChancesTable.instance.Init();
        ChancesTable.instance.SetTable(data);
        PrizesTable.instance.SetNormalPrizesTexts(data[0]);
        PrizesTable.instance.SetMeteoritePrizesTexts(data[2]);
    }

    //Lo que pagaste se te debe en tu wallet
    public void Pay(float amount)
    {
        // Stored before the login check so PayAffterLogin can resend the same amount once the
        // player has logged in.
        amountToPay = amount;

        Debug.Log("Usuario al que le voy a pagar: " + GameProperties.instance.userEmail);


        // An empty email means no login: the login popup hands control to SceneSlotGame's
        // LoginForPayment instead of paying.
        if(GameProperties.instance.userEmail == string.Empty)
        {
            PopupsManager.instance.ShowPopupLogin(SceneSlotGame.instance.gameObject, "LoginForPayment");
        }
        else
        {
            APIRequest.instance.PayToUser(amount, this.gameObject, "CheckPayCallback");
        }
    }

    public void PayAffterLogin()
    {
        // Only a payment still pending runs again; CheckPayCallback resets the amount to 0 after
        // every reply, so a repeated call does nothing.
        if(amountToPay > 0f)
        {
            Pay(amountToPay);
        }
    }

    public void CheckPayCallback(JSONObject data)
    {
        Debug.Log("Pay Callback Data: " + data);

        // A null reply or one without success is handled as a time-out: the player can reconnect
        // and SceneSlotGame.PayFiled is called.
        if(data == null || data["success"] == null)
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.RECONNECT, "ERROR", "SERVER TIME OUT", true, "Reconnect", ConnectionManager.instance.gameObject, "Reconnect");
            SceneSlotGame.instance.PayFiled();
        }

        else
        {
            // success 1 and 2 both count as paid; values are parsed from their text with
            // int.Parse, so a non-integer success or ticket value throws.
            if (int.Parse(data["success"].ToString()) == 1 || int.Parse(data["success"].ToString()) == 2)
            {
                GameProperties.instance.claims = int.Parse(data["tickets_remaining_device"].ToString());
                GameProperties.instance.timeUntilUnlock = int.Parse(data["time_remaining_device"].ToString());

                // The amount shown still holds the paid value because it is cleared only after
                // this branch; the OK button leads to PaymentFinished.
                PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "GREAT!!", "<color=yellow>" + amountToPay + " SATOSHIS\n</color> HAVE BEEN TRANSFERED TO\n<color=orange>" + GameProperties.instance.userEmail + "</color>", true, "OK", ConnectionManager.instance.gameObject, "PaymentFinished");
            }
            else
            {
                // Any other success value shows the reply's message field.
                PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "ERROR", data["message"].str, false);
            }
        }

        // Cleared on every outcome, success or failure, ending the pending payment.
        amountToPay = 0f;
    }

    public void PaymentFinished()
    {
        // With no claims left the slot is closed: the offerwall suggestion leads on to
        // ShowSlotClosed, and a local notification is scheduled after the remaining lock time.
        if(GameProperties.instance.claims == 0)
        {
            PopupsManager.instance.ShowOfferwallSuggestion(gameObject, "ShowSlotClosed");
            Debug.Log("GameProperties.instance.timeUntilUnlock = " + GameProperties.instance.timeUntilUnlock);
            SendAndroidNotification(GameProperties.instance.timeUntilUnlock);
        }
        else
        {
            PopupsManager.instance.HidePopup();
        }

        // An interstitial is shown after each finished payment whenever an Advertising object was
        // found in Awake.
        if(advertising != null)
            advertising.ShowInterstitial();
    }

    public void ShowSlotClosed()
    {
        PopupsManager.instance.HidePopup();
        // The open popup is hidden first so the SLOT CLOSED popup replaces it.
        PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "SLOT CLOSED", string.Empty, false, "Exit", ConnectionManager.instance.gameObject, "QuitGame", true, GameProperties.instance.timeUntilUnlock);
    }

    void SendAndroidNotification(float _seconds)
    {
        // Notification id 1 is reused each time; the float seconds are cast to long, dropping the
        // fraction, so 90.7 becomes 90.
        LocalNotification.SendNotification(1, (long)_seconds, "Slot Opened Again!", "Come back and keep earning bitcoins!", new Color32(255, 68, 68, 255),
            true, true, true, "", LocalNotification.NotificationExecuteMode.ExactAndAllowWhileIdle);
    }

    public void GetRankingStats()
    {
        APIRequest.instance.GetRanking(gameObject, "GetRankingCallback");
    }

    public void GetRankingCallback(JSONObject data)
    {
        Debug.Log("Ranking Data: " + data);

        // success must be a number equal to 1; a string or missing success counts as failure.
        if (data["success"] != null && data["success"].IsNumber && data["success"].n == 1)
        {
            SceneSlotGame.instance.UpdateRanking(data);
        }
        else
        {
            SceneSlotGame.instance.HideRanking();

            // On error the OK button just closes the popup while the slot is open, or returns to
            // the SLOT CLOSED popup while lock time remains.
            if (GameProperties.instance.timeUntilUnlock == 0)
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "Error", data["error_message"].str, true, "OK", PopupsManager.instance.gameObject, "HidePopup");
            }
            else
            {
                PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "Error", data["error_message"].str, true, "OK", gameObject, "ShowSlotClosed");
            }
        }
    }

    public void SendMeteoriteLevel()
    {
        // The login popup names LoginForMeteorite on SceneSlotGame so the request can resume after
        // login.
        if (GameProperties.instance.userEmail == string.Empty)
        {
            //Quiere decir que quiere hacer btc para poder abrir el meteorito
            PopupsManager.instance.ShowPopupLogin(SceneSlotGame.instance.gameObject, "LoginForMeteorite");
        }
        else
        {
            //Envio el Server, el nivel del meteorito que me salio en la mini slot
            APIRequest.instance.SendMeteoriteLevel(SlotGame.instance.winMeteorite.category, gameObject, "GetMeteoriteLevelCallback");
        }
    }

    public void GetMeteoriteLevelCallback(JSONObject data)
    {
        Debug.Log("Meteorite Level Callback: " + data);

        // Failure cancels the pending login flow in SceneSlotGame and stops before the meteorite
        // is prepared.
        if (data.IsNull || data["success"].IsNull || data["success"].n == 0f)
        {
            SceneSlotGame.instance.CancelLogin();
            PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "Error", "Unavailable Data Request", true, "OK", PopupsManager.instance.gameObject, "HidePopup");
            return;
        }

        // time_remaining is shown as whole minutes by integer division: 1799 shows 29 MINUTES.
        PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "<color=yellow>NEW OCTOPUS!</color>", "YOU FOUND AN OCTOPUS\nLEVEL " + SlotGame.instance.winMeteorite.category + "\nYOU HAVE <color=red>" + ((int)data["time_remaining"].n / 60) + " MINUTES</color> TO DESTROY IT", true, "OK", PopupsManager.instance.gameObject, "HidePopup");

        Debug.Log("Obtuve un meteorito de dureza: " + SlotGame.instance.winMeteorite.category);
        // PrepareMeteorite receives the full reply after the popup is shown.
        SceneSlotGame.instance.PrepareMeteorite(data);
    }

    public void MeteoriteDamage(int subtype, int damage)
    {
        // The popup is shown before the request so the player waits while the server answers.
        PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "<color=yellow>CANNON FIRED</color>", "WAITING FOR SERVER...", false);

        APIRequest.instance.MeteoriteDamaged(subtype, damage, gameObject, "MeteoriteDamageCallback");
    }

    public void MeteoriteDamageCallback(JSONObject data)
    {
        Debug.Log("Meteorite Damage Callback: " + data);

        Debug.Log("Se la puse al meteorito por: " + SlotGame.instance.winMissile.damage);

        if(data == null || data["success"].n == 0f)
        {
            PopupsManager.instance.ShowPopup(PopupsManager.State.OK, "Error", "Unavailable Data Request", true, "OK", PopupsManager.instance.gameObject, "HidePopup");
        }

        // MeteoriteDamaged gets the reply on success and failure alike, including a null reply.
        SceneSlotGame.instance.MeteoriteDamaged(data);
    }

    public void UpgradeVersion()
    {
        Debug.Log("Voy a upgradear la version");
        // urlForUpdate is set only once CheckGameVersionCallback has seen a downloadUrl; before
        // that it is null.
        Application.OpenURL(urlForUpdate);
    }

    public void Reconnect()
    {
        //Vuelvo a testear la version para reconectarme
        PopupsManager.instance.ShowPopup(PopupsManager.State.EXIT, "WAIT", "Connecting To server");
        // Reconnecting repeats the whole startup chain from the version check.
        APIRequest.instance.CheckGameVersion(gameObject, "CheckGameVersionCallback");
    }

    public void QuitGame()
    {
        Debug.Log("Me salgo del Juego");
        Application.Quit();
    }

    /// <summary>
    /// Returns the stored id when present; otherwise builds one from the system language, the
    /// device identifier and three hex numbers joined by dashes, saves it and returns it.
    /// </summary>
    public static string GetUniqueID()
    {
        string key = "unique_id";

        string uniqueID = "";

        if (PlayerPrefs.HasKey(key))
        {
            uniqueID = PlayerPrefs.GetString(key);
        }
        else
        {
            System.Random RNG = new System.Random();

            DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            // Seconds since the start time above are later written as hex: 1700000000 seconds
            // gives 6553F100.
            double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

            // Time.time is scaled to millionths of a second and the random part is below
            // 1000000000; both are written as hex, so 255 becomes FF.
            uniqueID = Application.systemLanguage
                + "-" + SystemInfo.deviceUniqueIdentifier
                + "-" + String.Format("{0:X}", Convert.ToInt32(timestamp))
                + "-" + String.Format("{0:X}", Convert.ToInt32(Time.time * 1000000))
                + "-" + String.Format("{0:X}", RNG.Next(1000000000));

            Debug.Log("Generated Unique ID: " + uniqueID);

            // Saving makes later calls, and Awake on later runs, read this same value.
            PlayerPrefs.SetString(key, uniqueID);
            PlayerPrefs.Save();
        }

        return uniqueID;
    }

}
