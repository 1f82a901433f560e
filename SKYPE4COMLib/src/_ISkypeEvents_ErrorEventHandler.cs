/*
 * Signature for error-event handlers: a Command passed as a COM interface, an integer number and a
 * description string marshaled as a BSTR.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_ErrorEventHandler")]
	public delegate void _ISkypeEvents_ErrorEventHandler([In][MarshalAs(UnmanagedType.Interface)]Command pCommand, [In]int Number, [In][MarshalAs(UnmanagedType.BStr)]string Description);
}
