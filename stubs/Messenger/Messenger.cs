// Stand-in for the Windows Messenger COM interop, which these machines cannot have: every
// MsgrObjectClass reads and sets the status of the one running client, which starts Online, and
// each change is printed.
using System;

namespace Messenger;

public enum MSTATE { MSTATE_ONLINE = 2, MSTATE_AWAY = 0x22 }

public interface MsgrObject
{
	MSTATE LocalState { get; set; }
}

public class MsgrObjectClass : MsgrObject
{
	private static MSTATE localState = MSTATE.MSTATE_ONLINE;

	public MSTATE LocalState
	{
		get => localState;
		set
		{
			localState = value;
			Console.WriteLine($"Messenger status: {value}");
		}
	}
}
