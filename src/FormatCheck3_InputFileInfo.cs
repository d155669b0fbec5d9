/*
 * Describes one input document by type, path and bare file name, built from a path without reading
 * the file.
 */
using System;
using System.IO;

namespace MetaEditor.Test
{
	public class FormatCheck3_InputFileInfo
	{
		public DocTypeEnum Type;
		public string FilePath;
		public string DocName;
		public byte[] Content;

		public static FormatCheck3_InputFileInfo FromFile(string FileName, DocTypeEnum Type)
		{
			FormatCheck3_InputFileInfo Result = new FormatCheck3_InputFileInfo();
			Result.Type = Type;
			Result.FilePath = FileName;
			// Path.GetFileName keeps only the last segment, so in\a.xml gives a.xml.
			Result.DocName = Path.GetFileName(FileName);
			Result.Content = null;
			return Result;
		}
	}
}
