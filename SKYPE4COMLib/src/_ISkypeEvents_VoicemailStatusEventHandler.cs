/*
 * Signature for voicemail status handlers: the Voicemail as a COM interface plus a
 * TVoicemailStatus value.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_VoicemailStatusEventHandler")]
	public delegate void _ISkypeEvents_VoicemailStatusEventHandler([In][MarshalAs(UnmanagedType.Interface)]Voicemail pMail, [In]TVoicemailStatus Status);
}
