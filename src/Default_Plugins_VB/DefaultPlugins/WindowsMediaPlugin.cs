/*
 * Broadcasts a WM_COMMAND to all top-level windows when the workstation locks and unlocks,
 * carrying the stop command id on lock and the play command id on unlock, for any window that
 * handles those ids.
 */
using System.Runtime.InteropServices;
using UsbWirelessSecurity;

namespace Default_Plugins_VB.DefaultPlugins;

[PresencePluginConfigurator("Media Plugin")]
class WindowsMediaPlugin : PresencePluginBase
{
	private bool paused;

	private const int HWND_BROADCAST = 0xFFFF;
	private const int WM_COMMAND   = 0x0111;
	private const int APP_COMMAND_MEDIA_STOP = 18809;
	private const int APP_COMMAND_MEDIA_PLAY = 18808;

	[DllImport("User32", CharSet = CharSet.Auto, SetLastError = true)]
	public static extern void SendMessage(int hWnd,
	int Msg,
	int wParam,
	[MarshalAs(UnmanagedType.LPStr)]string lParam);

	public WindowsMediaPlugin() : base()
	{
		paused = false;
	} // End of sub

	public override void WorkstationLocked()
	{
		base.WorkstationLocked();
		// SendMessage waits until the windows have handled the message, so this handler returns
		// only after they have.
		SendMessage(HWND_BROADCAST, WM_COMMAND, APP_COMMAND_MEDIA_STOP, "0");
	} // End of sub

	public override void WorkstationUnlocked()
	{
		base.WorkstationUnlocked();
		SendMessage(HWND_BROADCAST, WM_COMMAND, APP_COMMAND_MEDIA_PLAY, "0");
	} // End of sub
} // End of class
