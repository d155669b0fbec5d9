/*
 * Wraps the three lists that a document-parameter query returns: input parameters, result
 * parameters and errors.
 */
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

		/// <summary>
		/// Stores the caller's lists by reference without copying; a null list stays null and the
		/// matching getter returns null.
		/// </summary>
		public FormatCheck3_GetDocumentParams_Result(List<DocParam> Params, List<DocParam> Result, List<ErrorDesc> Errors)
		{
			this.Params = Params;
			this.Result = Result;
			this.Errors = Errors;
		}
		
		/// <summary>
		/// The getters hand out the stored lists themselves, typed as IEnumerable.
		/// </summary>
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
