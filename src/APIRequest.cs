/*
 * Sends the game's server requests and hands each reply back to a Unity object by method name.
 * Each public method creates a new GameObject with a JSONConnector and builds one action of a
 * given type. It fills the action's Data with named fields taken mostly from
 * GameProperties.instance, then sets a callback and calls it. The callback forwards the reply to
 * objectCallback through SendMessage(method, val), so callers pass the receiving object and the
 * name of one of its methods. SendMeteoriteLevel and PayToUser chain two requests: a user check
 * runs first, and its reply decides whether the second request is sent.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.IO;

using UnityEngine;

public class APIRequest
{
	/// <summary>
	/// Sent as the game_id field in every request built here except CheckServerMessage, which sets
	/// no Data.
	/// </summary>
	private const string GAME_ID = "YOUR_GAME_ID";

	/// <summary>
	/// Backing field for the lazily built shared instance; the constructor stays public, so other
	/// instances can still be made.
	/// </summary>
	static APIRequest _instance = null;
	/// ////////////////////////////////////////////////////////////////////////////////	
	public APIRequest()
	{
	}
	/// ////////////////////////////////////////////////////////////////////////////////	
	public static APIRequest instance
	{
		// Creates the instance on first read and returns that same object on every later read.
		get
		{
			if (_instance == null)
			{
				_instance = new APIRequest();
			}
			return _instance;
		}
	}

	//Return last armotvertion
	public void CheckGameVersion(GameObject objectCallback, string method)
	{
		Debug.Log("Armo version");
		// Each call adds a new GameObject to the scene just to host the connector for this one
		// request.
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		baseAction action = jc.Create<ServerStatusAction>();
		// Only timestamp is flagged UseInHash here; it takes Order 100 in every request in this
		// class, above the small indexes of the other fields.
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 0 },
			new JSONConnectorTransportData(){ Name = "source", Value = string.Empty, UseInHash = false, Order = 1 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		// The reply is forwarded unchanged; SendMessage invokes the method with that name on the
		// components of the callback object.
		action.Callback = (val) =>
		{
			objectCallback.SendMessage(method, val);
		};
		action.Call();
	}

	/// <summary>
	/// Sends only game_id and the current timestamp for a RandomValueSpecAction; the reply goes to
	/// the named method as is.
	/// </summary>
	public void GetChanceTableFromServer(GameObject objectCallback, string method) {
		JSONConnector jc = new GameObject ().AddComponent<JSONConnector> ();

		baseAction action = jc.Create<RandomValueSpecAction> ();
		action.Data = new List<JSONConnectorTransportData> ()  {
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 0 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		action.Callback = (val) => {
			objectCallback.SendMessage(method, val);
		};
		action.Call ();
	}

	/// Chequea en la blacklist y en los claims por cantidad
	public void CheckUser(GameObject objectCallback, string method)
	{
		Debug.Log("Referido que tengo para hacer CheckUser: " + GameProperties.instance.referalCodeFriend);

		// Sends the user email, device ID and the friend's referral code; user, device_id and
		// timestamp are marked UseInHash, while ref and game_id are not.
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		baseAction action = jc.Create<CheckUserAction>();
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "user", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
			new JSONConnectorTransportData(){ Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 1},
			new JSONConnectorTransportData(){ Name = "ref", Value = GameProperties.instance.referalCodeFriend, UseInHash = false, Order = 2 },
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 3 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		action.Callback = (val) =>
		{
			objectCallback.SendMessage(method, val);
		};
		action.Call();
	}


	/// / Metodos para solicitar datos
	public void GetRanking(GameObject objectCallback, string method)
	{
		// Ranking request for the current user email; user and timestamp are the fields marked
		// UseInHash.
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		baseAction action = jc.Create<RankingAction>();
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "user", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 1 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		action.Callback = (val) =>
		{
			objectCallback.SendMessage(method, val);
		};
		action.Call();
	}

	//Eliminacion bloques meteoritos
	public void SendMeteoriteLevel(int category, GameObject objectCallback, string method)
	{
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		// Step one is the same CheckUserAction request, with the same fields, as CheckUser; the
		// meteorite level is only sent from its callback.
		baseAction action = jc.Create<CheckUserAction>();
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "user", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
			new JSONConnectorTransportData(){ Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 1},
			new JSONConnectorTransportData(){ Name = "ref", Value = GameProperties.instance.referalCodeFriend, UseInHash = false, Order = 2 },
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 3 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		action.Callback = (val) =>
		{
			Debug.Log("Data del Callback del CheckUser en el pay: " + val);
			// Proceeds only when a reply arrived and its blacklist number is exactly 0; any other
			// value, or a null reply, skips the second request.
			if (val!=null && val["blacklist"].n==0 ){
				JSONConnector jc2 = new GameObject().AddComponent<JSONConnector>();
				baseAction action2 = jc2.Create<MeteoriteLevelAction>();
				// block_type is fixed at 3 and block_sub_type is the category argument, so
				// category 2 sends "3" and "2"; this request carries no timestamp field.
				action2.Data = new List<JSONConnectorTransportData>()  {
					new JSONConnectorTransportData () { Name = "username", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
					new JSONConnectorTransportData () { Name = "block_type", Value = 3.ToString (), UseInHash = false, Order = 1 },
					new JSONConnectorTransportData(){ Name = "block_sub_type", Value = category.ToString(), UseInHash = false, Order = 2 },
					new JSONConnectorTransportData () { Name = "unique_id", Value = ConnectionManager.GetUniqueID (), UseInHash = true, Order = 3 },
					new JSONConnectorTransportData () { Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 4},
					new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 5 },
				};

				// ConnectionManager.GetUniqueID is called again for this log line, separately from
				// the call that filled the request.
				Debug.Log("username: "+GameProperties.instance.userEmail+", block_type: "+3+", block_sub_type: "+ category.ToString () +", unique_id: "+ ConnectionManager.GetUniqueID ()+", device_id: "+ GameProperties.instance.deviceID+", game_id: "+ GAME_ID);

				action2.Callback = (val2) => {
					// The caller receives the meteorite level reply here, not the user check
					// reply.
					objectCallback.SendMessage(method, val2);
				};
				action2.Call ();
			}else{
				// On rejection the user check reply itself is passed to the same method, so the
				// receiver gets either reply shape, or null when no reply came.
				if (val != null)
				{
					Debug.Log("No se pago: Balcklist: "+val["blacklist"]+" - Claims: "+val["tickets_remaining_device"].n);
				}
				objectCallback.SendMessage(method, val);
			}
		};
		action.Call();
	}

	public void MeteoriteDamaged(int subtype, int damage, GameObject objectCallback, string method)
	{
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		baseAction action = jc.Create<MeteoriteDamageAction>();
		// Reports a hit on the block whose server ID is stored in meteoriteServerID; hit_type is
		// fixed at 4 and hit_sub_type is the subtype argument. Here timestamp is not marked
		// UseInHash, while username, unique_id and device_id are.
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "block_id", Value = GameProperties.instance.meteoriteServerID, UseInHash = false, Order = 0 },
			new JSONConnectorTransportData(){ Name = "hit_type", Value = (4).ToString(), UseInHash = false, Order = 1 },
			new JSONConnectorTransportData(){ Name = "hit_sub_type", Value = subtype.ToString(), UseInHash = false, Order = 2 },
			new JSONConnectorTransportData() { Name = "username", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 3 },
			new JSONConnectorTransportData () { Name = "unique_id", Value = ConnectionManager.GetUniqueID(), UseInHash = true, Order = 4},
			new JSONConnectorTransportData(){ Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 5},
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 6 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = false, Order = 100 }
		};
		action.Callback = (val) =>
		{
			objectCallback.SendMessage(method, val);
		};
		action.Call();
	}

	//Pagos al usuario
	public void PayToUser(float amount, GameObject objectCallback, string method)
	{
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		// Pays only after the same user check as CheckUser passes; the payment request is built
		// inside its callback.
		baseAction action = jc.Create<CheckUserAction>();
		action.Data = new List<JSONConnectorTransportData>() 
		{
			new JSONConnectorTransportData(){ Name = "user", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
			new JSONConnectorTransportData(){ Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 1},
			new JSONConnectorTransportData(){ Name = "ref", Value = GameProperties.instance.referalCodeFriend, UseInHash = false, Order = 2 },
			new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 3 },
			new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = true, Order = 100 }
		};
		action.Callback = (val) =>
		{
			Debug.Log("Data del Callback del CheckUser en el pay: " + val);
			// Needs a non-null reply, a blacklist of exactly 0 and at least one remaining device
			// ticket. The ticket count is truncated to int first, so 0.9 becomes 0 and blocks the
			// payment, while 1.5 becomes 1 and allows it.
			if (val!=null && val["blacklist"].n==0 && (int)val["tickets_remaining_device"].n>0 ){
				JSONConnector jc2 = new GameObject().AddComponent<JSONConnector>();
				baseAction action2 = jc2.Create<PayUserAction>();
				Debug.Log("Armo los datos para hacer el pago");
				// The amount is written in the invariant culture, so the decimal separator is always a
				// point whatever the device's locale.
				action2.Data = new List<JSONConnectorTransportData>() 
				{
					new JSONConnectorTransportData() { Name = "user", Value = GameProperties.instance.userEmail, UseInHash = true, Order = 0 },
					new JSONConnectorTransportData() { Name = "amount", Value = amount.ToString(System.Globalization.CultureInfo.InvariantCulture), UseInHash = true, Order = 1 },
					new JSONConnectorTransportData() { Name = "device_id", Value = GameProperties.instance.deviceID, UseInHash = true, Order = 2},
					new JSONConnectorTransportData() { Name = "unique_id", Value = ConnectionManager.GetUniqueID(), UseInHash = true, Order = 3 },
					new JSONConnectorTransportData() { Name = "version", Value = SystemInfo.operatingSystem, UseInHash = false, Order = 4 },
					new JSONConnectorTransportData(){ Name = "game_id", Value = GAME_ID, UseInHash = false, Order = 5 },
					new JSONConnectorTransportData(){ Name = "timestamp", Value = getFecha().ToString(), UseInHash = false, Order = 100 }
				};
				// Once the payment request returns, its reply, not the user check reply, goes to
				// the caller.
				action2.Callback = (val2) => {
					Debug.Log("Se mando el Pago");
					objectCallback.SendMessage(method, val2);
				};
				action2.Call ();
			}else{
				if (val != null)
				{
					Debug.Log("No se pago: Balcklist: "+val["blacklist"]+" - Claims: "+val["tickets_remaining_device"].n);
				}
				// A rejected check reply is forwarded as is, and so is a null one.
				objectCallback.SendMessage(method, val);
			}
		};
		action.Call();
	}

	public void CheckServerMessage(GameObject objectCallback, string method)
	{
		JSONConnector jc = new GameObject().AddComponent<JSONConnector>();
		baseAction action = jc.Create<ServerMessageAction>();
		// No Data is assigned before Call, so this request carries no game_id, timestamp or user
		// fields.
		action.Callback = (val) =>
		{
			objectCallback.SendMessage(method, val);
		};
		action.Call();
	}

	/// <summary>
	/// Current Unix time in whole UTC seconds. For example, 90.7 seconds past the epoch gives
	/// (int)90.7 = 90, because the cast drops the fraction.
	/// </summary>
	private int getFecha(){
		System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
		return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
	}
}
