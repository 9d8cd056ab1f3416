using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Messenger;
using UsbWirelessSecurity;
using Xunit;

namespace Default_Plugins_VB.Tests;

// Each test runs the host's stand-in as a process on the built plug-ins, in a new plug-in
// directory that holds locked.bat and unlocked.bat, with the event log in a folder of its own.
public class PluginTests
{
	private readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

	public PluginTests()
	{
		Directory.CreateDirectory(directory);
		foreach (string what in new[] { "locked", "unlocked" })
		{
			// Each script echoes its name followed by ran, and the batch test counts those lines
			// in locked.log; chmod makes the scripts runnable here.
			File.WriteAllText(Path.Combine(directory, what + ".bat"), $"#!/bin/sh\necho {what} ran\n");
			Process.Start("chmod", $"+x {directory}/{what}.bat").WaitForExit();
		}
	}

	private string RunHost(params string[] lines)
	{
		var start = new ProcessStartInfo("mono", $"UsbWirelessSecurity.exe Default_Plugins_VB.dll {directory}")
		{
			WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		// Points Mono's local event log into the test directory, so each entry becomes one file
		// under events/USB PC Lock.
		start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + directory + "/events";
		using Process host = Process.Start(start);
		host.StandardInput.Write(string.Join("\n", lines) + "\n");
		// Closing standard input makes the host's ReadLine return null, which ends its loop so the
		// host can exit.
		host.StandardInput.Close();
		// Mono's User32 stand-in prints each SendMessage call to standard error.
		var errors = host.StandardError.ReadToEndAsync();
		// Standard error is drained concurrently, so neither pipe can fill and stall the host
		// while standard output is read to its end.
		string output = host.StandardOutput.ReadToEnd() + errors.Result;
		host.WaitForExit();
		Assert.Equal(0, host.ExitCode);
		return output;
	}

	[Fact]
	public void HostLoadsAllFourAndMediaStopsOnLockAndPlaysOnUnlock()
	{
		string output = RunHost("lock", "unlock");
		foreach (string name in new[] { "Batch File Plugin", "Event Logging Plugin", "Media Plugin", "Windows Messenger Away Plugin" })
			Assert.Contains(name, output);
		// The regex needs the line with the 0x4979 call to be followed directly by a line with the
		// 0x4978 call.
		Assert.Matches(@"SendMessage \(65535, 0x111, 0x4979,[^\n]*\n[^\n]*SendMessage \(65535, 0x111, 0x4978,", output);
	}

	[Fact]
	public void BatchFileOutputIsAppendedOnEachLock()
	{
		RunHost("lock", "lock");
		string log = File.ReadAllText(Path.Combine(directory, "locked.log"));
		Assert.Equal(2, Regex.Matches(log, "locked ran").Count);
		Assert.False(File.Exists(Path.Combine(directory, "unlocked.log")));
	}

	[Fact]
	public void EventLogSkipsBatteryLevelAndKeyFobUnbattered()
	{
		// Enum.Parse accepts numbers, so 3 and 1 become unnamed values; the expected entries show
		// that only the named BatteryLevel and KeyFobUnbattered are left out.
		RunHost("lock", "message 12 3", "message 12 BatteryLevel", "presence 12 1", "presence 12 KeyFobUnbattered");
		var entries = Directory.GetFiles(Path.Combine(directory, "events", "USB PC Lock"))
			.OrderBy(file => int.Parse(Path.GetFileNameWithoutExtension(file)))
			.Select(file => File.ReadLines(file).Last().Trim());
		Assert.Equal(new[] { "Workstation Locked", "Message Received: Device 12 reports 3.", "Presence Received: Device 12 reports 1." }, entries);
	}

	[Fact]
	public void MessengerGoesAwayOnLockAndBackOnlineOnUnlockOnlyOnce()
	{
		// Two locks then two unlocks must yield just one change each way.
		var changes = RunHost("lock", "lock", "unlock", "unlock").Split('\n').Where(line => line.StartsWith("Messenger status:"));
		Assert.Equal(new[] { "Messenger status: MSTATE_AWAY", "Messenger status: MSTATE_ONLINE" }, changes);

		// A status that the user set to Away before the lock stays Away after the unlock.
		var messenger = new MsgrObjectClass { LocalState = MSTATE.MSTATE_AWAY };
		var plugin = (PresencePluginBase)Activator.CreateInstance(Type.GetType("Default_Plugins_VB.DefaultPlugins.WindowsMessengerPlugin, Default_Plugins_VB"));
		plugin.WorkstationLocked();
		plugin.WorkstationUnlocked();
		Assert.Equal(MSTATE.MSTATE_AWAY, messenger.LocalState);
	}
}
