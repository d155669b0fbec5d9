/*
 * Check files through FormatCheckDLL_Ref_NDFL with separate ndfl and pfr protocol folders, and
 * expect the file name to decide where the protocol lands.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MetaEditor.Test.Tests
{
	public class FormatCheckDLL_Ref_NDFLTests : TestFiles
	{
		/// <summary>
		/// Each call builds a new checker, which is disposed before the result is returned.
		/// </summary>
		public FormatCheck3_CheckResult Check(String Name, String Text)
		{
			using (FormatCheckDLL_Ref_NDFL Check = new FormatCheckDLL_Ref_NDFL(Dir, Dir, Directory.CreateDirectory(Path.Combine(Work, "ndfl")).FullName, Dir, Directory.CreateDirectory(Path.Combine(Work, "pfr")).FullName))
			{
				return Check.CheckFile(Write(Name, Text), false);
			}
		}

		[Fact]
		public void AWellFormedPFRFilePasses()
		{
			FormatCheck3_CheckResult Result = Check("PFR_1.xml", "<a/>");
			Assert.True(Result.IsSuccess);
			Assert.Equal("", Result.ErrorDescription);
			Assert.Equal(Path.Combine(Work, "pfr"), Path.GetDirectoryName(Result.Protocol));
			Assert.True(File.Exists(Result.Protocol));
		}

		[Fact]
		public void AMalformedNDFLFileCountsItsErrors()
		{
			// The unclosed b tag yields errors that are counted in the description while Error
			// stays 0. IsSuccess is therefore false only because the description is not empty.
			FormatCheck3_CheckResult Result = Check("ДОХОД_2НДФЛ_1.xml", "<a><b></a>");
			Match Count = Regex.Match(Result.ErrorDescription, @"^Выявлено ошибок: (\d+) шт\. См\. протокол\.$");
			Assert.True(Count.Success, Result.ErrorDescription);
			Assert.True(int.Parse(Count.Groups[1].Value) > 0);
			Assert.Equal(0, Result.Error);
			Assert.False(Result.IsSuccess);
			Assert.Equal(Path.Combine(Work, "ndfl"), Path.GetDirectoryName(Result.Protocol));
			Assert.Contains("parser error", File.ReadAllText(Result.Protocol));
		}

		[Fact]
		public void AnotherNameTakesTheNativeRoute()
		{
			// A name that matches neither pattern above gets its protocol beside the file, as the
			// plain CheckFile tests expect.
			FormatCheck3_CheckResult Result = Check("NO_NDS.xml", "<a/>");
			Assert.True(Result.IsSuccess);
			Assert.Equal(Path.Combine(Work, "NO_NDS.xml.protocol.txt"), Result.Protocol);
		}
	}
}
