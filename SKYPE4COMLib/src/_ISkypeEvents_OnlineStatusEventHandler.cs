/*
 * Signature for online-status handlers, passing a User as a COM interface and a TOnlineStatus
 * value.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_OnlineStatusEventHandler")]
	public delegate void _ISkypeEvents_OnlineStatusEventHandler([In][MarshalAs(UnmanagedType.Interface)]User pUser, [In]TOnlineStatus Status);
}
