using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	/// <summary>
	/// Carries the new attachment status of this application to the client.
	/// </summary>
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_AttachmentStatusEventHandler")]
	public delegate void _ISkypeEvents_AttachmentStatusEventHandler([In]TAttachmentStatus Status);
}
