/*
 * Signature for group-expansion handlers: a Group as a COM interface plus a bool for the expanded
 * state.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_GroupExpandedEventHandler")]
	public delegate void _ISkypeEvents_GroupExpandedEventHandler([In][MarshalAs(UnmanagedType.Interface)]Group pGroup, [In]bool Expanded);
}
