using System;
using UsbWirelessSecurity;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using Messenger;

namespace Default_Plugins_VB.DefaultPlugins;

[PresencePluginConfigurator("Windows Messenger Away Plugin")]
class WindowsMessengerPlugin : PresencePluginBase
{
	private string PluginDirectory;
	private MSTATE previousState;
	private bool setAway;
	public WindowsMessengerPlugin()
	{
		PluginDirectory = string.Empty;
		previousState = MSTATE.MSTATE_ONLINE;
	} // End Sub 

	public override void InitializePlugin(string pluginDirectory)
	{
		base.InitializePlugin(pluginDirectory);
		PluginDirectory = pluginDirectory;
	} // End Sub 


	/// <summary>
	/// Called when the workstation is locked.
	/// </summary>
	public override void WorkstationLocked()
	{
		base.WorkstationLocked();
		MsgrObject mo = new Messenger.MsgrObjectClass();
		try
		{
			// If we're presently "Online", then switch to Away. 
			if (mo.LocalState == MSTATE.MSTATE_ONLINE)
			{
				// The saved state is always Online here, because this line only runs when the
				// status is Online.
				previousState = mo.LocalState;
				// 34 (0x22) is the "Away" state
				mo.LocalState = MSTATE.MSTATE_AWAY;
				setAway = true;
			} // End If
		} // End Try
		catch (System.Exception)
		{
			// don't throw 
			mo = null;
		} // End Catch
	} // End Sub 

	// Called when the workstation is unlocked.
	public override void WorkstationUnlocked()
	{
		base.WorkstationUnlocked();
		MsgrObject mo = new Messenger.MsgrObjectClass();
		try
		{
			// If we set the Away state on lock and are still in it, then restore the previous state.
			if (setAway && mo.LocalState == MSTATE.MSTATE_AWAY)
			{
				mo.LocalState = previousState;
			} // End If
			setAway = false;
		} // End Try
		catch (System.Exception)
		{
			// don't throw 
			mo = null;
		} // End Catch 
	} // End Sub 

} // End Class
