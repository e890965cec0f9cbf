/*
 * Requires a length of 20, 25, 29 or 31, a first character 0 to 9 and a second 0 to 4.
 */
namespace DYMO.LabelAPI.Barcode.ValidationRules
{
	internal class IMBValidationRule : BaseValidationRule
	{
		public override BarcodeError Validate(string data)
		{
			if (data.Length != 20 &&
				data.Length != 25 &&
				data.Length != 29 &&
				data.Length != 31)
			{
				return BarcodeError.IMail_TrackStringBadLength;
			}

			// Length is at least 20 here, so indexes 0 and 1 exist.
			if (data[0] < '0' || data[0] > '9')
			{
				return BarcodeError.IMail_LoadLibrary;
			}

			if (data[1] < '0' || data[1] > '4')
			{
				return BarcodeError.IMail_LoadLibrary;
			}

			return BarcodeError.None;
		}
	}
}
