/*
 * Accepts only UPC-A, UPC-E, EAN-8 and EAN-13 results whose text is all digits, and returns null
 * for anything else. UPC-E codes are expanded to UPC-A to form the normalized product ID, while
 * the raw text is kept unchanged alongside it.
 */
using System;

namespace com.google.zxing.client.result
{
    /// <summary>Implements <seealso cref="ProductParsedResult"/>.</summary>
    sealed class ProductResultParser : ResultParser
    {
        private ProductResultParser()
        {
        }

        /// <summary>
        /// Determines if the specified <see cref="Result" /> can be handled by <code>ProductResultParser</code>.
        /// </summary>
        /// <param name="result">The result.</param>
        public static ProductParsedResult parse(Result result)
        {
            BarcodeFormat format = result.BarcodeFormat;
            if (!(BarcodeFormat.UPC_A.Equals(format) ||
                  BarcodeFormat.UPC_E.Equals(format) ||
                  BarcodeFormat.EAN_8.Equals(format) ||
                  BarcodeFormat.EAN_13.Equals(format)))
                return null;

            String rawText = result.Text;
            if (rawText == null)
            {
                return null;
            }

            int length = rawText.Length;
            // Any non-digit rejects the text. An empty string has no characters to reject, so it
            // passes this check.
            for (int x = 0; x < length; x++)
            {
                char c = rawText[x];
                if (c < '0' || c > '9')
                {
                    return null;
                }
            }

            String normalizedProductID;
            // Expand UPC-E for purposes of searching
            if (BarcodeFormat.UPC_E.Equals(format))
            {
                // Only UPC-E is converted here. The other formats use the raw digits as the
                // normalized ID.
                normalizedProductID = oned.UPCEReader.convertUPCEtoUPCA(rawText);
            }
            else
            {
                normalizedProductID = rawText;
            }

            return new ProductParsedResult(rawText, normalizedProductID);
        }

    }
}
