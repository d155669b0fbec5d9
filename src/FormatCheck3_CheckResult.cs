/*
 * Holds the outcome of one file check: output paths, form lines, a numeric error with its text,
 * and a success flag.
 */
namespace MetaEditor.Test
{
	public class FormatCheck3_CheckResult
	{
		public string ReportBase;
		public string Protocol;
		public string Visual;
		public string[] Forms;
		public string Destination;
		public int Error;
        public string ErrorDescription;
        public bool IsSuccess;

        /// <summary>
        /// Builds a failed result: every string is empty, there are no forms and IsSuccess is
        /// false.
        /// </summary>
        protected FormatCheck3_CheckResult (int ErrorNumber, string ErrorDesc)
	    {
            ReportBase = "";
		    Protocol = "";
		    Visual = "";
		    Destination = "";
		    Forms = new string[0];
            Error = ErrorNumber;
		    ErrorDescription = ErrorDesc;
            IsSuccess = false;
	    }

        /// <summary>
        /// Leaves every field at its default (null, 0, false), so callers must fill in what they
        /// use.
        /// </summary>
        public FormatCheck3_CheckResult()
        {
        }
	}
}
