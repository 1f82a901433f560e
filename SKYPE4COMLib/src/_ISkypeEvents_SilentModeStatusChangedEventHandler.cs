/*
 * Signature for silent-mode status handlers, with a single bool for the silent state.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_SilentModeStatusChangedEventHandler")]
	public delegate void _ISkypeEvents_SilentModeStatusChangedEventHandler([In]bool Silent);
}
