/*
 * On each workstation lock or unlock, runs locked.bat or unlocked.bat from the plugin directory,
 * then appends the script's standard output to locked.log or unlocked.log in the same directory.
 * InitializePlugin must run first, because until then the directory is empty and Path.Combine
 * yields bare relative names.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.VisualBasic;
using UsbWirelessSecurity;

namespace Default_Plugins_VB.DefaultPlugins;

[PresencePluginConfigurator("Batch File Plugin")]
internal class BatchRunnerPlugin : PresencePluginBase
{
	private string PluginDirectory;
	public BatchRunnerPlugin() : base()
	{
		PluginDirectory = string.Empty;
	} // End Sub 
	public override void InitializePlugin(string pluginDirectory)
	{
		base.InitializePlugin(pluginDirectory);
		PluginDirectory = pluginDirectory;
	} // End Sub 
	public override void WorkstationLocked()
	{
		base.WorkstationLocked();
		RunAndLog("locked");
	} // End Sub 
	public override void WorkstationUnlocked()
	{
		base.WorkstationUnlocked();
		RunAndLog("unlocked");
	} // End Sub 
	public void RunAndLog(string what)
	{
		using (Process batchProcess = new Process())
		{
			batchProcess.StartInfo.UseShellExecute = false;
			// Redirecting output works only because UseShellExecute is false.
			batchProcess.StartInfo.RedirectStandardOutput = true;
			string batFilename = Path.Combine(PluginDirectory, what + ".bat");
			// If the script is missing, a critical message box is shown and nothing is run or
			// logged.
			if (!File.Exists(batFilename))
			{
				Interaction.MsgBox($"Make sure there's a batch file at {batFilename}!", Microsoft.VisualBasic.MsgBoxStyle.Critical);
				return;
			} // End If 
			batchProcess.StartInfo.FileName = batFilename;
			batchProcess.StartInfo.WorkingDirectory = PluginDirectory;
			batchProcess.Start();

			// Output is read to the end before waiting, so a full pipe buffer cannot stall the
			// script while WaitForExit blocks.
			string output = batchProcess.StandardOutput.ReadToEnd();
			batchProcess.WaitForExit();

			// Append creates the log if it is absent and keeps the output of earlier runs.
			using (FileStream logStream = new FileStream(Path.Combine(PluginDirectory, what + ".log"), FileMode.Append, FileAccess.Write))
			using (StreamWriter logWriter = new StreamWriter(logStream))
			{
				logWriter.WriteLine(output);
			} // End Using 
		} // End Using
	} // End Sub 
} // End Class 
