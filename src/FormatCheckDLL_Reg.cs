/*
 * Instance wrapper that runs REG_Initialize at construction and exposes the file check through
 * REG_CheckFile.
 */
using System;
using System.Runtime.InteropServices;

namespace MetaEditor.Test
{
    public class FormatCheckDLL_Reg : FormatCheckDLL
    {
        public FormatCheckDLL_Reg(String DllDirectory)
			: base(DllDirectory)
        {
			// On an exception from REG_Initialize, Dispose(true) frees the library and the
			// exception still propagates.
			bool success = false;
			try
			{

                REG_Initialize(DllDirectory);

				success = true;
			}
			finally
			{
				if (!success)
				{
					Dispose(true);
				}
			}
        }

        unsafe public FormatCheck3_CheckResult REG_CheckFile(String FileName, [MarshalAs(UnmanagedType.U1)] bool bViewOnly)
        {
			FormatCheck3_CheckResult Result = _CheckFile(FileName, bViewOnly);
			return Result;
        }
    }
}
