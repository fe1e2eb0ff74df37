// Stand-in for the Unity Android local-notification plugin (LocalNotification) used by ConnectionManager.cs.
// A plain stand-in written from the callers, not the vendor's plugin: it schedules nothing and
// only prints what it would show, and when.
using System;
using System.Globalization;

public class LocalNotification
{
	public enum NotificationExecuteMode { Inexact, Exact, ExactAndAllowWhileIdle }

	/// <summary>
	/// Prints e.g. "Notification #1 in 3599 s (at 14:05:09): Slot Opened Again! - Come back and keep earning bitcoins!".
	/// The time is local time now plus delay seconds.
	/// </summary>
	public static void SendNotification(int id, long delay, string title, string message, UnityEngine.Color32 bgColor,
		bool sound, bool vibrate, bool lights, string bigIcon, NotificationExecuteMode executeMode)
	{
		string at = DateTime.Now.AddSeconds(delay).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
		Console.WriteLine("Notification #" + id + " in " + delay + " s (at " + at + "): " + title + " - " + message);
	}
}
