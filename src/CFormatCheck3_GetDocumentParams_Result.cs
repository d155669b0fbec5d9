using System.Collections.Generic;

namespace MetaEditor.Test
{
	public class DocParam
	{
		public string Key;
		public string Value;
	}

	public class ErrorDesc
	{
		public string Param;
		public string Code;
		public string Text;
	}

	public class FormatCheck3_GetDocumentParams_Result
	{
	    protected List<DocParam> Params;
		protected List<DocParam> Result;
		protected List<ErrorDesc> Errors;
		
		public IEnumerable<DocParam> get_Params()
		{
		    return Params;
		}
		
		public IEnumerable<DocParam> get_Result()
		{
		    return Result;
		}
        
		public IEnumerable<ErrorDesc> get_Errors()
		{
		    return Errors;
		}		
	}
}
