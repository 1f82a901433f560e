/*
 * Signature for SMS target status handlers: the SmsTarget as a COM interface and a
 * TSmsTargetStatus value.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_SmsTargetStatusChangedEventHandler")]
	public delegate void _ISkypeEvents_SmsTargetStatusChangedEventHandler([In][MarshalAs(UnmanagedType.Interface)]SmsTarget pTarget, [In]TSmsTargetStatus Status);
}
