/*
 * Signature for mood handlers: a User as a COM interface and the mood text marshaled as a BSTR.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_UserMoodEventHandler")]
	public delegate void _ISkypeEvents_UserMoodEventHandler([In][MarshalAs(UnmanagedType.Interface)]User pUser, [In][MarshalAs(UnmanagedType.BStr)]string MoodText);
}
