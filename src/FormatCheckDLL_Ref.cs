/*
 * Instance wrapper that runs Initialize at construction and exposes the file check as an
 * overridable method.
 */
using System;
using System.Runtime.InteropServices;

namespace MetaEditor.Test
{
    public class FormatCheckDLL_Ref : FormatCheckDLL
    {
        public FormatCheckDLL_Ref(String DllDirectory) 
            : base(DllDirectory)
        {
			// If Initialize throws, Dispose(true) frees the library before the exception leaves
			// the constructor.
			bool success = false;
			try
			{
				
				Initialize(DllDirectory);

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
		
		unsafe public virtual FormatCheck3_CheckResult CheckFile(String lpcszFileName, [MarshalAs(UnmanagedType.U1)] bool bViewOnly)
		{
			FormatCheck3_CheckResult Result = _CheckFile(lpcszFileName, bViewOnly);
			return Result;
		}
    }
}
