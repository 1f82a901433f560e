/*
 * Signature for authorization-request handlers; only a User is passed, marshaled as a COM
 * interface.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_UserAuthorizationRequestReceivedEventHandler")]
	public delegate void _ISkypeEvents_UserAuthorizationRequestReceivedEventHandler([In][MarshalAs(UnmanagedType.Interface)]User pUser);
}
