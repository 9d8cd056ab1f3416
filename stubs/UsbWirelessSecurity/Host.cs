// Stand-in for the presence/key-fob workstation-lock host program, which is not ours and not on
// these machines: its types that the plug-ins use, and its part (load the plug-ins, call them on
// lock, unlock, key-fob messages and presence notifications read from standard input).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UsbWirelessSecurity;

[AttributeUsage(AttributeTargets.Class)]
public class PresencePluginConfiguratorAttribute : Attribute
{
	public string Name { get; }
	public PresencePluginConfiguratorAttribute(string name) => Name = name;
}

public abstract class PresencePluginBase
{
	public virtual void InitializePlugin(string pluginDirectory) { }
	public virtual void WorkstationLocked() { }
	public virtual void WorkstationUnlocked() { }
	public virtual void HandleMessage(KeyFobMessage m) { }
	public virtual void HandlePresenceNotification(PresenceNotificationEventArgs e) { }
}

// Only the kinds the plug-ins name; others come in as numbers.
public enum KeyFobMessageType { BatteryLevel }
public enum PresenceNotificationType { KeyFobUnbattered }

public class KeyFob
{
	public string SerialNumber { get; set; }
}

public class KeyFobMessage
{
	public string SerialNumber { get; set; }
	public KeyFobMessageType MessageType { get; set; }
}

public class PresenceNotificationEventArgs : EventArgs
{
	public PresenceNotificationType NotificationType { get; set; }
	public KeyFob KeyFob { get; set; }
}

// Usage: mono UsbWirelessSecurity.exe PLUGIN_ASSEMBLY PLUGIN_DIRECTORY, then one line a call:
// lock, unlock, message SERIAL TYPE, presence SERIAL TYPE (TYPE a member's name or a number).
internal static class Program
{
	private static void Main(string[] args)
	{
		var plugins = new List<PresencePluginBase>();
		foreach (Type type in Assembly.LoadFrom(args[0]).GetTypes())
		{
			var attribute = type.GetCustomAttribute<PresencePluginConfiguratorAttribute>();
			if (attribute == null)
				continue;
			var plugin = (PresencePluginBase)Activator.CreateInstance(type);
			Console.WriteLine(attribute.Name);
			plugin.InitializePlugin(args[1]);
			plugins.Add(plugin);
		}
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			foreach (PresencePluginBase plugin in plugins)
			{
				switch (words[0])
				{
					case "lock":
						plugin.WorkstationLocked();
						break;
					case "unlock":
						plugin.WorkstationUnlocked();
						break;
					case "message":
						plugin.HandleMessage(new KeyFobMessage { SerialNumber = words[1], MessageType = (KeyFobMessageType)Enum.Parse(typeof(KeyFobMessageType), words[2]) });
						break;
					case "presence":
						plugin.HandlePresenceNotification(new PresenceNotificationEventArgs { KeyFob = new KeyFob { SerialNumber = words[1] }, NotificationType = (PresenceNotificationType)Enum.Parse(typeof(PresenceNotificationType), words[2]) });
						break;
				}
			}
		}
	}
}
