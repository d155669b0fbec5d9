/*
 * Exercise FormatCheckDLL's one-shot static calls and its loaded Ref and Reg wrappers against the
 * library in the test output folder, writing the inputs into a temporary folder. The expected
 * protocol and view texts, parameter values and error codes pin down what the library returns in
 * each case.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MetaEditor.Test.Tests
{
	// A folder of the test's own for the files it checks
	public abstract class TestFiles
	{
		// The test's output folder, where stubs/stubs.targets puts the stand-ins
		public readonly String Dir = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// xUnit builds a new instance for each test, so every test gets its own empty folder and
		/// names such as a.xml never collide.
		/// </summary>
		public readonly String Work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

		public String Write(String Name, String Text)
		{
			String FileName = Path.Combine(Work, Name);
			File.WriteAllText(FileName, Text);
			return FileName;
		}
	}

	public class FormatCheckDLLTests : TestFiles
	{
		[Fact]
		public void CheckFile_ChecksTheFileAndNamesItsProtocol()
		{
			// The content is 10 bytes, two four-byte tags plus two newlines, hence bytes: 10 and
			// lines: 2. The Cyrillic name also passes through the Ansi string marshalling.
			String FileName = Write("отчёт.xml", "<a/>\n<b/>\n");
			FormatCheck3_CheckResult Result = FormatCheckDLL.CheckFile(Dir, FileName, false);
			Assert.True(Result.IsSuccess);
			Assert.Equal(0, Result.Error);
			Assert.Equal("", Result.Visual);
			Assert.Equal(FileName + ".protocol.txt", Result.Protocol);
			Assert.Equal("REF check\nbytes: 10\nlines: 2\nerrors: 0\n", File.ReadAllText(Result.Protocol));
		}

		[Fact]
		public void REG_CheckFile_ViewOnlyWritesAViewInstead()
		{
			// There is no trailing newline here. The view numbers each line in a six-wide column
			// followed by two spaces.
			String FileName = Write("report.xml", "<a/>\n<b/>");
			FormatCheck3_CheckResult Result = FormatCheckDLL.REG_CheckFile(Dir, FileName, true);
			Assert.True(Result.IsSuccess);
			Assert.Equal("", Result.Protocol);
			Assert.Equal("     1  <a/>\n     2  <b/>", File.ReadAllText(Result.Visual));
		}

		[Fact]
		public void REF_get_document_params_GivesEachFilesParamsAndAnErrorForAMissingOne()
		{
			// This file is never written; its Content bytes are passed instead. Its Result value 3
			// matches their count, as 4 matches the length of "<a/>".
			FormatCheck3_InputFileInfo Given = FormatCheck3_InputFileInfo.FromFile(Path.Combine(Work, "given.xml"), DocTypeEnum.enDocTypeReport);
			Given.Content = new byte[] { 1, 2, 3 };
			FormatCheck3_GetDocumentParams_Result Result = FormatCheckDLL.REF_get_document_params(Dir, new[] {
				FormatCheck3_InputFileInfo.FromFile(Write("доход.xml", "<a/>"), DocTypeEnum.enDocTypeNdfl2),
				Given,
				FormatCheck3_InputFileInfo.FromFile(Path.Combine(Work, "missing.xml"), DocTypeEnum.enDocTypeAny) });
			// Keys are bare file names. The missing file still gets a Params entry, but it gets no
			// Result entry, only the single error below.
			Assert.Equal(new[] { "доход.xml=6", "given.xml=0", "missing.xml=9" }, Result.get_Params().Select(p => p.Key + "=" + p.Value));
			Assert.Equal(new[] { "доход.xml=4", "given.xml=3" }, Result.get_Result().Select(p => p.Key + "=" + p.Value));
			ErrorDesc Error = Assert.Single(Result.get_Errors());
			Assert.Equal(new[] { "missing.xml", "2", "Файл не найден" }, new[] { Error.Param, Error.Code, Error.Text });
		}

		[Fact]
		public void REG_get_document_params_AddsTheSigners()
		{
			FormatCheck3_GetDocumentParams_Result Result = FormatCheckDLL.REG_get_document_params(Dir,
				new[] { FormatCheck3_InputFileInfo.FromFile(Write("a.xml", "<a/>"), DocTypeEnum.enDocTypeProcuracy) },
				new[] { "Иванов И. И.", "Petrov" });
			// Signers follow the file's pair as Signer entries, in the order they were given.
			Assert.Equal(new[] { "a.xml=8", "Signer=Иванов И. И.", "Signer=Petrov" }, Result.get_Params().Select(p => p.Key + "=" + p.Value));
			Assert.Empty(Result.get_Errors());
		}

		[Fact]
		public void Ref_StaysLoadedAndReportsAMissingFile()
		{
			using (FormatCheckDLL_Ref Check = new FormatCheckDLL_Ref(Dir))
			{
				String Missing = Path.Combine(Work, "missing.xml");
				FormatCheck3_CheckResult Result = Check.CheckFile(Missing, false);
				Assert.False(Result.IsSuccess);
				Assert.Equal(2, Result.Error);
				Assert.Equal("Файл не найден: " + Missing, Result.ErrorDescription);
				// A second check on the same instance succeeds, so a failed check leaves the
				// loaded library usable.
				Assert.True(Check.CheckFile(Write("a.xml", "<a/>"), false).IsSuccess);
			}
		}

		[Fact]
		public void Reg_ChecksInREGMode()
		{
			using (FormatCheckDLL_Reg Check = new FormatCheckDLL_Reg(Dir))
			{
				FormatCheck3_CheckResult Result = Check.REG_CheckFile(Write("a.xml", "<a/>"), false);
				Assert.StartsWith("REG check\n", File.ReadAllText(Result.Protocol));
			}
		}

		[Fact]
		public void AFolderWithoutTheLibraryThrowsNamingIt()
		{
			String FileName = Write("a.xml", "<a/>");
			// Work holds no library, so Load's message names the full path it tried. The
			// constructor throws as well, so it loads the library at once.
			Exception Error = Assert.Throws<DllNotFoundException>(() => FormatCheckDLL.CheckFile(Work, FileName, false));
			Assert.Contains(Path.Combine(Work, FormatCheckDLL.DllName), Error.Message);
			Assert.Throws<DllNotFoundException>(() => new FormatCheckDLL_Ref(Work));
		}
	}
}
