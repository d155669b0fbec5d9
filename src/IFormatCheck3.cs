using System;
using System.Runtime.InteropServices;

namespace MetaEditor.Test
{
	// Module handle that LoadLibrary returns
	public struct HINSTANCE__
	{
		public int unused;
	}

	// The native FormatCheck3 library's interface: the table of entry points that its create functions hand out
	[StructLayout(LayoutKind.Sequential)]
	public struct IFormatCheck3
	{
		public IntPtr CheckFile;
		public IntPtr GetDocumentParams;
		public IntPtr Release;
	}

	// What CheckFile fills: strings that the library keeps until its next call, Forms one a line
	[StructLayout(LayoutKind.Sequential)]
	public struct IFormatCheck3_CheckResult
	{
		public IntPtr ErrorDescription, ReportBase, Protocol, Visual, Forms, Destination;
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct IFormatCheck3_InputFile
	{
		public String FilePath;
		public String DocName;
		public int Type;
		public IntPtr Content;
		public int ContentLength;
	}

	// The lists that GetDocumentParams puts into
	public enum IFormatCheck3_List : int
	{
		Params = 0,
		Result = 1,
		Errors = 2,
	}

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	unsafe public delegate IFormatCheck3* IFormatCheck3_Create();

	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	unsafe public delegate int IFormatCheck3_CheckFile(IFormatCheck3* This, String FileName, int bViewOnly, out IFormatCheck3_CheckResult Result);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	unsafe public delegate void IFormatCheck3_GetDocumentParams(IFormatCheck3* This, [In] IFormatCheck3_InputFile[] InputFiles, int Count, [In] String[] Signers, int SignerCount, IFormatCheck3_Put Put);

	// Key and Value of a pair; Param, Code and Text of an error
	[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
	public delegate void IFormatCheck3_Put(IFormatCheck3_List List, String Key, String Value, String Text);

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	unsafe public delegate void IFormatCheck3_Release(IFormatCheck3* This);
}
