/*
 * Declares Win32 interop types: a sequentially laid-out find-data struct with inline fixed-size
 * string buffers, plus enums for extended find info levels, search operations and a transparency
 * mode.
 */
namespace Dranefen.General
	{
	using System.Runtime.InteropServices;
	using System.Runtime.InteropServices.ComTypes;

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public struct WIN32_FIND_DATA
		{
		public uint dwFileAttributes;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
		public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
		/// <summary>
		/// The file size is split into high and low 32-bit halves.
		/// </summary>
		public uint nFileSizeHigh;
		public uint nFileSizeLow;
		public uint dwReserved0;
		public uint dwReserved1;

		/// <summary>
		/// ByValTStr with SizeConst marshals an inline character buffer, and CharSet.Auto picks
		/// ANSI or Unicode characters.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
		public string cFileName;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 14)]
		public string cAlternateFileName;
		}

	public enum FINDEX_INFO_LEVELS
		{
		FindExInfoStandard,

		FindExInfoBasic
		} ;

	public enum FINDEX_SEARCH_OPS
		{
		FindExSearchNameMatch,

		FindExSearchLimitToDirectories,

		FindExSearchLimitToDevices
		} ;

	public enum TransparencyMode
		{
		ColorKeyTransparent,

		ColorKeyOpaque,

		ColorTransparent = ColorKeyTransparent
		} ;
	}
