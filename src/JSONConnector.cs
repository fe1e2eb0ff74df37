/*
 * A caller gets an action from Create, fills its Data and Callback, and Call starts Send as a
 * coroutine on the same connector. Send posts the form, checks once per frame for up to TIME_OUT
 * seconds, and passes the parsed reply on. The connector's GameObject is destroyed after the
 * callback, so each connector serves one request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Sends one action to the game server: its fields as a form plus a hash of the fields marked
/// UseInHash (in Order) joined with the secret key. The reply reaches the action's Callback parsed,
/// or as a JSON null when the request fails or times out; then the connector's GameObject goes.
/// </summary>
public class JSONConnector : MonoBehaviour {

	public const string SECRET_KEY = "YOUR_SECRET_KEY";
	public const float TIME_OUT = 15f;

	public static string serverUrl = "http://localhost:5080/";

	public T Create<T>() where T : baseAction, new() {
		T action = new T();
		action.connector = this;
		return action;
	}

	public JSONObject ParseJSON(string text) {
		return new JSONObject(text);
	}

	public static string Hash(List<JSONConnectorTransportData> data) {
		// Only fields marked UseInHash are used, sorted by Order and joined with no separator. For
		// example, "a" at order 2 and "b" at order 1 give "ba" plus the key. The SHA-256 result is
		// 64 lowercase hex characters.
		string values = string.Concat(data.Where(d => d.UseInHash).OrderBy(d => d.Order).Select(d => d.Value));
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(values + SECRET_KEY))).ToLowerInvariant();
	}

	public IEnumerator Send(baseAction action) {
		WWWForm form = new WWWForm();
		foreach(JSONConnectorTransportData field in action.Data.OrderBy(d => d.Order))
			form.AddField(field.Name, field.Value ?? string.Empty);
		form.AddField("hash", Hash(action.Data));

		WWW www = new WWW(serverUrl + action.Endpoint, form);
		float start = Time.time;
		// do-while always yields at least one frame before checking, and the timeout is measured
		// in game time from the first frame.
		do
			yield return null;
		while(!www.isDone && Time.time - start < TIME_OUT);

		// An error or a timeout passes null text, which the callback receives as a JSON null.
		bool answered = www.isDone && string.IsNullOrEmpty(www.error);
		try {
			action.Callback(ParseJSON(answered ? www.text : null));
		}
		finally {
			// The object is destroyed even when the callback throws.
			Destroy(gameObject);
		}
	}
}

public class JSONConnectorTransportData {
	public string Name;
	public string Value;
	public bool UseInHash;
	public int Order;
}

public abstract class baseAction {
	public List<JSONConnectorTransportData> Data = new List<JSONConnectorTransportData>();
	public Action<JSONObject> Callback;
	public JSONConnector connector;

	public abstract string Endpoint { get; }

	/// <summary>
	/// Call needs the connector that Create assigned.
	/// </summary>
	public void Call() {
		connector.StartCoroutine(connector.Send(this));
	}
}

/// <summary>
/// Each action only names its endpoint, which Send appends to serverUrl.
/// </summary>
public class ServerStatusAction : baseAction { public override string Endpoint { get { return "server_status"; } } }
public class RandomValueSpecAction : baseAction { public override string Endpoint { get { return "random_value_spec"; } } }
public class CheckUserAction : baseAction { public override string Endpoint { get { return "check_user"; } } }
public class RankingAction : baseAction { public override string Endpoint { get { return "ranking"; } } }
public class MeteoriteLevelAction : baseAction { public override string Endpoint { get { return "meteorite_level"; } } }
public class MeteoriteDamageAction : baseAction { public override string Endpoint { get { return "meteorite_damage"; } } }
public class PayUserAction : baseAction { public override string Endpoint { get { return "pay_user"; } } }
public class ServerMessageAction : baseAction { public override string Endpoint { get { return "server_message"; } } }
