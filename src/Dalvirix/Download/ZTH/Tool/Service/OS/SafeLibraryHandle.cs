/*
 * Owning handle to a loaded native library that calls FreeLibrary on release; zero and minus one
 * count as invalid, so those values are never freed.
 */
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;
namespace Dalvirix.Download.ZTH.Tool.Service.OS
{
	[SecurityPermission(SecurityAction.LinkDemand, UnmanagedCode = true)]
	public sealed class SafeLibraryHandle : SafeHandleZeroOrMinusOneIsInvalid
	{
		public SafeLibraryHandle()
			: base(ownsHandle: true)
		{
		}

		protected override bool ReleaseHandle()
		{
			return WinNativeMethods.FreeLibrary(handle);
		}
	}
}
