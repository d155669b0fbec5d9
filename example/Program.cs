/*
 * Checks each file named on the command line and prints the result fields for each one. It then
 * loads the library again to collect document parameters for the same files, and prints the pairs
 * and errors it returns.
 */
using System;
using System.IO;
using System.Linq;

namespace MetaEditor.Test.Example
{
	// Does a caller's part: checks each file named on the command line through FormatCheckDLL_Ref_NDFL over the
	// stand-ins in stubs/, then prints the document parameters of the same files
	public static class Program
	{
		public static void Main(String[] args)
		{
			String Dir = AppDomain.CurrentDomain.BaseDirectory;
			// CreateDirectory also returns a folder that already exists, so repeated runs reuse
			// the same protocols folder.
			String ProtocolDir = Directory.CreateDirectory(Path.Combine(Dir, "protocols")).FullName;
			// Paths are made absolute once, against the current directory, and the same list feeds
			// both passes.
			String[] FileNames = args.Select(Path.GetFullPath).ToArray();

			// The protocols folder goes in both places where the NDFL tests pass separate ndfl and
			// pfr folders.
			using (FormatCheckDLL_Ref_NDFL Check = new FormatCheckDLL_Ref_NDFL(Dir, Dir, ProtocolDir, Dir, ProtocolDir))
			{
				foreach (String FileName in FileNames)
				{
					FormatCheck3_CheckResult Result = Check.CheckFile(FileName, false);
					Console.WriteLine("{0}\n  IsSuccess: {1}, Error: {2}, ErrorDescription: \"{3}\"\n  Protocol: {4}\n  Visual: {5}, ReportBase: {6}, Destination: {7}, Forms: [{8}]",
						FileName, Result.IsSuccess, Result.Error, Result.ErrorDescription, Result.Protocol, Result.Visual, Result.ReportBase, Result.Destination, String.Join(", ", Result.Forms));
				}
			}

			FormatCheck3_GetDocumentParams_Result Params = FormatCheckDLL.REF_get_document_params(Dir,
				FileNames.Select(FileName => FormatCheck3_InputFileInfo.FromFile(FileName, DocTypeEnum.enDocTypeAny)));
			foreach (DocParam Param in Params.get_Params())
			{
				Console.WriteLine("Params: {0} = {1}", Param.Key, Param.Value);
			}
			foreach (DocParam Param in Params.get_Result())
			{
				Console.WriteLine("Result: {0} = {1}", Param.Key, Param.Value);
			}
			foreach (ErrorDesc Error in Params.get_Errors())
			{
				Console.WriteLine("Errors: {0}: {1} {2}", Error.Param, Error.Code, Error.Text);
			}
		}
	}
}
