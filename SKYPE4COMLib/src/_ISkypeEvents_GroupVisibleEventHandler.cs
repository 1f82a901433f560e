/*
 * Signature for group-visibility handlers: a Group as a COM interface and a bool visibility flag.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_GroupVisibleEventHandler")]
	public delegate void _ISkypeEvents_GroupVisibleEventHandler([In][MarshalAs(UnmanagedType.Interface)]Group pGroup, [In]bool Visible);
}
