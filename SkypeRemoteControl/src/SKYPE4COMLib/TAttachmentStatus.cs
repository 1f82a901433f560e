/*
 * Declares an enum of six integer codes, -1 through 4, with Guid and TypeIdentifier attributes so
 * it can act as an embedded COM interop type.
 */
using System;
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[Guid("74A50AB8-1E6F-4246-8933-08E4FBBCF4E5")]
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib.TAttachmentStatus")]
	public enum TAttachmentStatus
	{
		apiAttachUnknown = -1,
		apiAttachSuccess = 0,
		apiAttachPendingAuthorization = 1,
		apiAttachRefused = 2,
		apiAttachNotAvailable = 3,
		apiAttachAvailable = 4,
	}
}
