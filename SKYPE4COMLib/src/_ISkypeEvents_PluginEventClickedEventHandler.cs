/*
 * Signature for plugin-event click handlers; the PluginEvent arrives as its only argument, a COM
 * interface.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_PluginEventClickedEventHandler")]
	public delegate void _ISkypeEvents_PluginEventClickedEventHandler([In][MarshalAs(UnmanagedType.Interface)]PluginEvent pEvent);
}
