/*
 * Signature for reply handlers; a Command is the only argument, marshaled as a COM interface.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_ReplyEventHandler")]
	public delegate void _ISkypeEvents_ReplyEventHandler([In][MarshalAs(UnmanagedType.Interface)]Command pCommand);
}
