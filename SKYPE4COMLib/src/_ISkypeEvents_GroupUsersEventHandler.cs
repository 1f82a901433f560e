/*
 * Signature for group-user handlers, passing a Group and a UserCollection, each marshaled as a COM
 * interface.
 */
using System.Runtime.InteropServices;

namespace SKYPE4COMLib
{
	[TypeIdentifier("03282b5d-b38f-469d-849a-09b0a7f4881b", "SKYPE4COMLib._ISkypeEvents_GroupUsersEventHandler")]
	public delegate void _ISkypeEvents_GroupUsersEventHandler([In][MarshalAs(UnmanagedType.Interface)]Group pGroup, [In][MarshalAs(UnmanagedType.Interface)]UserCollection pUsers);
}
