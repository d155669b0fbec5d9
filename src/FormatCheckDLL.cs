/*
 * Static entry points that each create a FormatCheckDLL for the startup path, initialize it, make
 * one call and release it before returning the result. CheckFile and REF_get_document_params
 * initialize through Initialize, while REG_CheckFile and REG_get_document_params use
 * REG_Initialize. The work itself goes to _CheckFile or the matching _get_document_params method.
 * Dispose releases the loaded library through FreeLib.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MetaEditor.Test
{
	public partial class FormatCheckDLL : IDisposable
	{		
		// Pointer to IFormatCheck3 interface
		unsafe protected IFormatCheck3* m_FormatCheck3;
		
		// Handle of FormatCheck3 DLL
		unsafe protected HINSTANCE__* m_hFCDLL;
        
        // Declaration of input function
		unsafe public static FormatCheck3_CheckResult CheckFile(String StartupPath, String FileName, [MarshalAs(UnmanagedType.U1)] bool bViewOnly)
		{
			FormatCheck3_CheckResult Result;

			FormatCheckDLL CheckDLL = new FormatCheckDLL(StartupPath);

			// The flag makes the finally block dispose only when initialization or the call
			// throws; on the normal path Dispose runs once after the try, so each path releases
			// the instance exactly once.
			bool success = false;
            try
			{
				CheckDLL.Initialize(StartupPath);

                Result = CheckDLL._CheckFile(FileName, bViewOnly);
				success = true;
			}
            finally
            {
                if (!success)
                {
                    CheckDLL.Dispose();
                }
            }
            CheckDLL.Dispose();

			return Result;
		}

		// Declaration of input function
		unsafe public static FormatCheck3_CheckResult REG_CheckFile(String StartupPath, String FileName, [MarshalAs(UnmanagedType.U1)] bool bViewOnly)
		{
			FormatCheck3_CheckResult Result;

			FormatCheckDLL CheckDLL = new FormatCheckDLL(StartupPath);

			// Same lifetime pattern as CheckFile; only the initialization call differs.
			bool success = false;
            try
			{
				CheckDLL.REG_Initialize(StartupPath);

                Result = CheckDLL._CheckFile(FileName, bViewOnly);
				success = true;
			}
            finally
            {
                if (!success)
                {
                    CheckDLL.Dispose();
                }
            }
            CheckDLL.Dispose();

			return Result;
		}	
     

		
		/// <summary>
		/// Signers goes with the input files to _REG_get_document_params; REF_get_document_params
		/// takes no signers.
		/// </summary>
		unsafe public static FormatCheck3_GetDocumentParams_Result REG_get_document_params(String StartupPath, IEnumerable<FormatCheck3_InputFileInfo> InputFiles, IEnumerable<String> Signers)
		{
			FormatCheck3_GetDocumentParams_Result Result;
			FormatCheckDLL CheckDLL = new FormatCheckDLL(StartupPath);

			bool success = false;
            try
			{
				CheckDLL.REG_Initialize(StartupPath);

                Result = CheckDLL._REG_get_document_params(InputFiles, Signers);
				success = true;
			}
            finally
            {
                if (!success)
                {
                    CheckDLL.Dispose();
                }
            }
            CheckDLL.Dispose();
			return Result;
		}
		

		unsafe public static FormatCheck3_GetDocumentParams_Result REF_get_document_params(String StartupPath, IEnumerable<FormatCheck3_InputFileInfo> InputFiles)
		{
			FormatCheck3_GetDocumentParams_Result Result;
			FormatCheckDLL CheckDLL = new FormatCheckDLL(StartupPath);

			bool success = false;
            try
			{
				CheckDLL.Initialize(StartupPath);

                Result = CheckDLL._REF_get_document_params(InputFiles);
				success = true;
			}
            finally
            {
                if (!success)
                {
                    CheckDLL.Dispose();
                }
            }
            CheckDLL.Dispose();
			return Result;
		}
		
		/// <summary>
		/// Frees the library only when called with true; false does nothing here.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				FreeLib();
			}
		}

		public void Dispose()
		{
		    Dispose(true);
		    // Tells the runtime not to finalize this instance after the explicit release.
		    GC.SuppressFinalize(this);
		}
	}
}
