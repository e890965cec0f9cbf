/*
 * Produces a QR code module matrix through QRCoder at error correction level M, trimmed of its
 * quiet zone, with unit widths from 0.012 to 0.0215 inches.
 */
using System.Drawing.Imaging;
using DYMO.LabelAPI.Interfaces;
using QRCoder;

namespace DYMO.LabelAPI.Barcode
{
	internal class QRCode : Base2DBarcode
	{
		private const int QUIET_ZONE = 4;

		protected override float MinUnitWidthInches 
		{ 
			get 
			{ 
				return 0.012f; 
			} 
		}
		protected override float MaxUnitWidthInches 
		{ 
			get 
			{ 
				return 0.0215f; 
			} 
		}

		public override int MaxLength 
		{ 
			get 
			{ 
				return 7090; 
			} 
		}

        /// <summary>
        /// One static generator is shared by all instances.
        /// </summary>
        private static readonly QRCodeGenerator _qrGenerator = new QRCodeGenerator();

        protected override bool[,] GetEncoding(string data)
        {
			var qrCodeData = _qrGenerator.CreateQrCode(data, QRCodeGenerator.ECCLevel.M, forceUtf8: false);
			int dimensions = qrCodeData.ModuleMatrix.Count;
			// The result drops QUIET_ZONE modules from each side: a 37×37 matrix gives 29×29.
			bool[,] retVal = new bool[dimensions - 2 * QUIET_ZONE, dimensions - 2 * QUIET_ZONE];

			for (int i = QUIET_ZONE; i < (dimensions - QUIET_ZONE); i++)
			{
				for (int j = QUIET_ZONE; j < (dimensions - QUIET_ZONE); j++)
				{
					// Indexes shift by QUIET_ZONE so the first kept module lands at [0, 0].
					retVal[i - QUIET_ZONE, j - QUIET_ZONE] = qrCodeData.ModuleMatrix[i][j];
				}
			}

			return retVal;
        }
    }
}
