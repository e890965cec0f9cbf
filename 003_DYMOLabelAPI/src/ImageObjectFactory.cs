/*
 * Builds a new ImageObject preloaded with a fixed base64 string. The background and foreground
 * colors are ignored here. BaseObjectFactory.CreateLabelObject then applies its default
 * SetBaseColors, which this class does not override: the background and fill get
 * foregroundColor.GetTransparent(), and the border and stroke get the foreground color. The export
 * attribute registers the class as the ILabelObjectFactory for IImageObject.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Factory for creating the image label object
    /// </summary>
    [DYMOLabelObjectFactoryExport(typeof(ILabelObjectFactory<IImageObject>))]
    public class ImageObjectFactory : BaseObjectFactory<IImageObject>
    {
        /// <summary>
        /// Returns a new label object of type ImageObject
        /// </summary>
        /// <param name="layout">The layout and position the image should be at the time of creation.</param>
        /// <param name="backgroundColor">The background color of the new image label object</param>
        /// <param name="foregroundColor">The foreground color of the new image label object</param>
        /// <returns>An IImageObject that can be placed on a label object surface.</returns>
        protected override IImageObject GetNewObject(string name, ObjectLayout layout, DYMOColor backgroundColor, DYMOColor foregroundColor)
        {
            // This must be valid base64. ImageObject stores it as given and writes it out
            // unchanged in WriteProperties. Convert.FromBase64String decodes it only when the
            // object first renders, so a malformed value would fail at render time and not here.
            string data = "iVBORw0KGgoAAAANSUhEUgAAAHgAAAB4CAYAAAA5ZDbSAAAAAXNSR0IArs4c6QAACEZJREFUeAHtnb9rHEcUx3X6UVhCEBVqjBAI/cqfkDYQ0gQkB+IqaYKVxgGB6xTBnTrHgeDG4CZxYRdBFmnSOGXAtSEnIYFEcBdSqJAF+pHvV5kT4m73bmbnvdnZuTk4djX75s3M+2h2v5p5d2q12+3LkfxKNgKjyY4sD+wqAhlw4r8IGXAGnHgEEh9ensEZcOIRSHx4eQZnwIlHIPHh5RmcAScegcSHl2dw4oDHXce3urracq2T7eUi4Lp3kGewXOyj9JQBR4lFrlMZsFwso/SUAUeJRa5TGbBcLKP0lAFHiUWuUxmwXCyj9JQBR4lFrlMZsFwso/SUAUeJRa5TGbBcLKP05LwWLTmKvb29Ofhbv7i4+AzHRbxvG//vcNwfHR39Dcft5eXlv015PjhGoOW6eC2x2XB0dHT75OTkYavV+vry8nKsX59hcw6bZ7du3fp+fn6e4If65cor+C0as3YNcP8CpY1BcEnS2GywDusONd0Kgw8KeHd3dxPAfkU/pyv0dZp16aNC3aGtEgywmX2PAKlym6buozyT7X9fKwfbvomRET5zIaR+9oHbaY8+6Is+O2X5WB6BIIApqNCFKrflsp5PG59l13O5iYA6YNxO56iWpSNOn/Qt7Tc1f+qAEbB13Fb7/ilUJajG53qVusNURx2wWcRQiammb5UO1+BUHTDGxBUqrZemb60+B/UbArCm2tX0HRSEVmMhAGv1Pfu1iEAIwJrrx5q+LcIXv0kIwPuKYdD0rdjtcK7VAZstP5URafpW6XANTtUBY0zb3PKTHpvxuS3tNzV/6oC5WY9FiWfSgaPPnAgwOKrqgNkFbtbjcDy4O9YWx8andYVhNQwCmJkYeF5+hdvqhW+g6YO+cnaHXSSDAGZXcDt9hcMDH8im7gPjy26EQ24VDDDjvLKy8iMgfY7TKrfrY9aljyFn5jT8oIDZM84+PD8/xOlTABuoro3NU9bJM9eJ7ZVxLWmz5vn5DfZzHwLgwLRZzNqcNuvOtj7Anb5iRhLcT+bdKVY74hfqWzpHu2xzKF7Bb9F1RRXZmJ9g//gHvnleVz9CtzsUgPf391cQ2Jd485HE90tThtO0X8kDPjw8nDk7O9vBytcHHZQ8ZxmvdcpSPSYNGCDHT09PXwAeZ3D3a4XXaNN9IaWfkwaMZ+1jACx93vIabVIC2j2WZAEbxXy/e8AFP9/vqOuCa40vShJwRzHb0klZWScHuEsx2zJOVlknBbhIMdsSxvM4SWWdDGCq4T6K2ZZzcso6GcCDFLMt4dSUdRKAHRSzLedklHXjAbsqZlvCqSjrRgOuqJhtGSehrBsL2Ecx2xJOQVk3ErCQYrbl3Ghl3UjAUorZlnCTlXXjACsoZlvOjVTWjQKspZhtCTdRWTcGsLJitmXcOGXdCMBSihkZnE/4tqVZZNc0ZR09YCnFDLB/IJtyk2+eF8FzKGuMso4esIRiBtCDycnJL3A849ucHzgA7TFtirKOGrCQYuZHXtbm5ub+6VDiOcvwc5WP0HTc8Bi9so4WsIRiBkR+EvFL3Jbf3qTCc5bxGm26r7n8HLuyjhKwlGIGvO8AcqcMGK/Rpuy6ZTmV9QvTZ8sq4cyiAyyomJ8D4NagUNIGkJ8Psut3Hc/jq9xr9r2fXR3XogIspZgRyDcTExP3bANqbN/Y2pfYRamsowIsoZgR/Hf4qOmdhYWF9yUgeoppyzqs23PRoSBGZR0NYAnFjFvt+/Hx8TtVvt6BdViXPhyYFplGpayjACyhmBlpwNlYXFysfKtlXfooouZSFpOyrh2wUZ/8/BDVqM9rC4LpFx8HrGt8DBRnA9qJRlnXCviGYvZSn5h1O/gWAN8/d66Z0Rd9XhdUOIlFWdcGWEoxA8TbmZkZ7wWLmwzh88L47FkguWlncV67sq4NsJBi5vLj2uzsrO+SYw8r45PLmddLnD1GFgV1K+taAEsoZsT2bGxs7C5up16bBv0Y0TfbYFv97Cyu1aasgwOWUsxYR95cWlp6bRFcLxO2wba8nKByXco6KGApxYxn5BOoXa+NexdgbIttutQpsK1FWQcDLKiYrzbuCwKoWgTI3okCdSjrIIAFFfP1xr0qzQLnmMEiiQJwHVRZBwEspJh7Nu4LOKgWSSUKhFTW6oChmPk9GTbflVEKh3+Xlm3cl1ZSuoBbtUiiAGNiYqPU0//dqgI2itn7W2wAuO/GvWqECpwDskSiAJX1Y8aooAmxIjXAgorZauNeLCKWjgDZO1EATakraxXAUooZAXDauLdkI2YmkSigrazFAUspZlBw3rgXI2fpSCpRAM2pKWtxwBKKGc/cyhv3lmzEzKQSBbSUtShgCcVsIn/PZ+NejJ6lI9NX6xywPm7FlbUYYCnFjMFvYZHfK8uxTwDVLpk++yYKiCtrEcCCill0416NZoljQPZOFIBrUWXtDVhKMeO5K75xX8JBrZgLMhKJApLK2guwoGJW27hXo1niWCpRAO5FlLUXYAnFjIGob9yXsFArlkoUkFDWlQFLKeZQG/dqNEscSyUKwL2Xsq4EWEox45kVdOO+hIVaMZYzJRIFvJR1q91uX7qMENn/q+fn539SCLjUK7B9jVvZp4Dsm+9U4DqeIuoUTIjf0aOPfXqFOP2L/LCP8M9E2i5+nGew+Q8mXnDR2YOpqam7qcMlCI7RjNUrOZATirF3gUtbZ8CoU/QfTFzarX3j3qWzErZSiQJVYl8FcOUx47c5mo37yoOoWFEwUcCpB87PYCfv2bj2CASdwbWPdgg7kAEnDj0DzoATj0Diw8szOANOPAKJDy/P4Aw48QgkPrw8gzPgxCOQ+PDyDE4c8H+CohferNY+6AAAAABJRU5ErkJggg==";
            // The constructor assigns Data through its setter, which marks the new object dirty so
            // its first Render decodes the string.
            return new ImageObject(name, layout, data);
        }
    }
}
