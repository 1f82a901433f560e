/*
 * Signature for file-transfer status handlers: the transfer as a COM interface and a
 * TFileTransferStatus value.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_FileTransferStatusChangedEventHandler")]
	public delegate void _ISkypeEvents_FileTransferStatusChangedEventHandler([In][MarshalAs(UnmanagedType.Interface)]IFileTransfer pTransfer, [In]TFileTransferStatus Status);
}
