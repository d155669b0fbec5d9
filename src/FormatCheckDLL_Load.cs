/*
 * Binds the native FormatCheck3 library by hand. Load opens the DLL from the startup folder, calls
 * the REF or REG create function and keeps the interface pointer it returns, and later calls go
 * through that interface's function table. _CheckFile copies the native result strings into a
 * managed result. _REG_get_document_params marshals the input files and sorts the callback pairs
 * into three lists. FreeLib undoes Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace MetaEditor.Test
{
	public partial class FormatCheckDLL
	{
		// The native library and its create functions for the REF and REG modes
		public const String DllName = "FormatCheck3.dll";
		public const String RefEntryName = "CreateFormatCheck3_REF";
		public const String RegEntryName = "CreateFormatCheck3_REG";

		[DllImport("kernel32", CharSet = CharSet.Ansi)]
		unsafe private static extern HINSTANCE__* LoadLibrary(String lpFileName);

		[DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true)]
		unsafe private static extern IntPtr GetProcAddress(HINSTANCE__* hModule, String lpProcName);

		[DllImport("kernel32")]
		unsafe private static extern int FreeLibrary(HINSTANCE__* hModule);

		public FormatCheckDLL(String StartupPath)
		{
		}

		public void Initialize(String StartupPath)
		{
			Load(StartupPath, RefEntryName);
		}

		public void REG_Initialize(String StartupPath)
		{
			Load(StartupPath, RegEntryName);
		}

		unsafe private void Load(String StartupPath, String EntryName)
		{
			String FileName = Path.Combine(StartupPath, DllName);
			m_hFCDLL = LoadLibrary(FileName);
			// LoadLibrary gives null on failure, and the message carries the full path that was
			// tried.
			if (m_hFCDLL == null)
			{
				throw new DllNotFoundException(String.Format("Cannot load {0}", FileName));
			}
			// The module handle is already stored here, so if this lookup fails FreeLib can still
			// release it.
			IntPtr Create = GetProcAddress(m_hFCDLL, EntryName);
			if (Create == IntPtr.Zero)
			{
				throw new EntryPointNotFoundException(String.Format("Cannot find {0} in {1}", EntryName, FileName));
			}
			// The create function is called at once, and the pointer it returns is what _CheckFile
			// and GetDocumentParams dispatch through.
			m_FormatCheck3 = Marshal.GetDelegateForFunctionPointer<IFormatCheck3_Create>(Create)();
		}

		unsafe public void FreeLib()
		{
			if (m_FormatCheck3 != null)
			{
				// Release runs before FreeLibrary because its code lives in the module being
				// unloaded. Nulling each field lets FreeLib run again without a second release.
				Marshal.GetDelegateForFunctionPointer<IFormatCheck3_Release>(m_FormatCheck3->Release)(m_FormatCheck3);
				m_FormatCheck3 = null;
			}
			if (m_hFCDLL != null)
			{
				FreeLibrary(m_hFCDLL);
				m_hFCDLL = null;
			}
		}

		unsafe protected FormatCheck3_CheckResult _CheckFile(String FileName, bool bViewOnly)
		{
			IFormatCheck3_CheckResult Native;
			FormatCheck3_CheckResult Result = new FormatCheck3_CheckResult();
			IFormatCheck3_CheckFile CheckFile = Marshal.GetDelegateForFunctionPointer<IFormatCheck3_CheckFile>(m_FormatCheck3->CheckFile);

			Result.Error = CheckFile(m_FormatCheck3, FileName, bViewOnly ? 1 : 0, out Native);
			Result.ErrorDescription = Marshal.PtrToStringAnsi(Native.ErrorDescription);
			Result.ReportBase = Marshal.PtrToStringAnsi(Native.ReportBase);
			Result.Protocol = Marshal.PtrToStringAnsi(Native.Protocol);
			Result.Visual = Marshal.PtrToStringAnsi(Native.Visual);
			// Forms arrive one per line, so "A\nB\n" becomes ["A", "B"] and an empty string
			// becomes an empty array.
			Result.Forms = Marshal.PtrToStringAnsi(Native.Forms).Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			Result.Destination = Marshal.PtrToStringAnsi(Native.Destination);
			// Success depends only on an empty description, not on the returned code. A file with
			// counted errors can have Error 0 and still fail.
			Result.IsSuccess = Result.ErrorDescription == "";
			return Result;
		}

		protected FormatCheck3_GetDocumentParams_Result _REF_get_document_params(IEnumerable<FormatCheck3_InputFileInfo> InputFiles)
		{
			// REF mode is the REG call with an empty signer list.
			return _REG_get_document_params(InputFiles, new String[0]);
		}

		unsafe protected FormatCheck3_GetDocumentParams_Result _REG_get_document_params(IEnumerable<FormatCheck3_InputFileInfo> InputFiles, IEnumerable<String> Signers)
		{
			List<IFormatCheck3_InputFile> Files = new List<IFormatCheck3_InputFile>();
			List<GCHandle> Pinned = new List<GCHandle>();
			List<DocParam> Params = new List<DocParam>();
			List<DocParam> Result = new List<DocParam>();
			List<ErrorDesc> Errors = new List<ErrorDesc>();
			String[] SignerArray = Signers.ToArray();

			try
			{
				foreach (FormatCheck3_InputFileInfo Info in InputFiles)
				{
					IFormatCheck3_InputFile File = new IFormatCheck3_InputFile();
					File.FilePath = Info.FilePath;
					File.DocName = Info.DocName;
					File.Type = (int)Info.Type;
					if (Info.Content != null)
					{
						// Each content array is pinned so its address stays fixed while the native
						// call reads it. Files without Content pass a zero pointer and a zero
						// length.
						GCHandle Handle = GCHandle.Alloc(Info.Content, GCHandleType.Pinned);
						Pinned.Add(Handle);
						File.Content = Handle.AddrOfPinnedObject();
						File.ContentLength = Info.Content.Length;
					}
					Files.Add(File);
				}
				Marshal.GetDelegateForFunctionPointer<IFormatCheck3_GetDocumentParams>(m_FormatCheck3->GetDocumentParams)(
					m_FormatCheck3, Files.ToArray(), Files.Count, SignerArray, SignerArray.Length,
					(List, Key, Value, Text) =>
					{
						// Errors map Key, Value and Text onto Param, Code and Text. Any list value
						// other than Errors and Params lands in Result.
						if (List == IFormatCheck3_List.Errors)
						{
							Errors.Add(new ErrorDesc { Param = Key, Code = Value, Text = Text });
						}
						else
						{
							(List == IFormatCheck3_List.Params ? Params : Result).Add(new DocParam { Key = Key, Value = Value });
						}
					});
			}
			finally
			{
				// Handles are freed as soon as the native call returns, even when it throws, so
				// the library must not keep the content pointers.
				foreach (GCHandle Handle in Pinned)
				{
					Handle.Free();
				}
			}
			return new FormatCheck3_GetDocumentParams_Result(Params, Result, Errors);
		}
	}
}
