/*
 * Writes Windows event log entries under the log and source name "USB PC Lock" for key fob
 * messages, workstation lock and unlock, and presence notifications. Each handler calls the base
 * method first, then opens and disposes its own EventLog for a single entry.
 */
using System.Diagnostics;
using UsbWirelessSecurity;

namespace Default_Plugins_VB.DefaultPlugins;

[PresencePluginConfigurator("Event Logging Plugin")]
class EventLoggerPlugin : PresencePluginBase
{
	private string logName;

	public EventLoggerPlugin() : base()
	{
		logName = "USB PC Lock";
	} // End Sub

	public override void HandleMessage(KeyFobMessage m)
	{
		base.HandleMessage(m);

		// Battery level messages are not logged.
		if (m.MessageType != KeyFobMessageType.BatteryLevel)
		{
			using (EventLog el = new EventLog(logName))
			{
				// WriteEntry needs Source set, and if that source is not yet registered, writing
				// tries to register it, which requires administrative rights.
				el.Source = logName;
				el.WriteEntry($"Message Received: Device {m.SerialNumber} reports {m.MessageType.ToString()}.");
			} // End Using
		} // End If
	} // End Sub

	public override void WorkstationLocked()
	{
		base.WorkstationLocked();

		using (EventLog el = new EventLog(logName))
		{
			el.Source = logName;
			el.WriteEntry("Workstation Locked");
		} // End Using
	} // End Sub

	public override void WorkstationUnlocked()
	{
		base.WorkstationUnlocked();

		using (EventLog el = new EventLog(logName))
		{
			el.Source = logName;
			el.WriteEntry("Workstation Unlocked");
		} // End Using
	} // End Sub

	public override void HandlePresenceNotification(PresenceNotificationEventArgs e)
	{
		base.HandlePresenceNotification(e);

		// KeyFobUnbattered is the only presence notification type that is not logged.
		if (e.NotificationType != PresenceNotificationType.KeyFobUnbattered)
		{
			using (EventLog el = new EventLog(logName))
			{
				el.Source = logName;
				el.WriteEntry($"Presence Received: Device {e.KeyFob.SerialNumber} reports {e.NotificationType.ToString()}.");
			} // End Using
		} // End If
	} // End Sub
} // End Class
