/*
 * Signature for group-deletion handlers; only the integer GroupId is passed, not a Group
 * interface.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_GroupDeletedEventHandler")]
	public delegate void _ISkypeEvents_GroupDeletedEventHandler([In]int GroupId);
}
