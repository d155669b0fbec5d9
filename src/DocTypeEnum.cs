/*
 * Ten document kinds valued 0 to 9; each of the first four pairs with a following Descr value.
 */
namespace MetaEditor.Test
{
	public enum DocTypeEnum : int
	{
		enDocTypeReport = 0,
		enDocTypeReportDescr = 1,
		enDocTypeIonReq = 2,
		enDocTypeIonReqDescr = 3,
		enDocTypeInfReq = 4,
		enDocTypeInfReqDescr = 5,
		enDocTypeNdfl2 = 6,
		enDocTypeNdfl2Descr = 7,
		enDocTypeProcuracy = 8,
		enDocTypeAny = 9,
	}
}
