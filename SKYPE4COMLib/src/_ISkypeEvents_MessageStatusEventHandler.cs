/*
 * Signature for chat message status handlers, passing the ChatMessage as a COM interface with a
 * TChatMessageStatus.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_MessageStatusEventHandler")]
	public delegate void _ISkypeEvents_MessageStatusEventHandler([In][MarshalAs(UnmanagedType.Interface)]ChatMessage pMessage, [In]TChatMessageStatus Status);
}
