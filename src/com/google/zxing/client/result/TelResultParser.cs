using System;
using com.google.zxing;

namespace com.google.zxing.client.result
{

    /// <summary> <p>Parses a "tel:" URI result, which specifies a phone number.</p>
    /// 
    /// </summary>
    internal sealed class TelResultParser : ResultParser
    {

        private TelResultParser()
        {
        }

        public static TelParsedResult parse(Result result)
        {
            System.String rawText = result.Text;
            // Only the exact prefixes "tel:" and "TEL:" are accepted. Mixed case such as "Tel:"
            // returns null.
            if (rawText == null || (!rawText.StartsWith("tel:") && !rawText.StartsWith("TEL:")))
            {
                return null;
            }
            // Normalize "TEL:" to "tel:"
            System.String telURI = rawText.StartsWith("TEL:") ? "tel:" + rawText.Substring(4) : rawText;
            // Drop tel, query portion
            int queryStart = rawText.IndexOf('?', 4);
            // The number is the text between the four-character prefix and the first '?'. For
            // example, "tel:555?x=1" gives "555", while telURI keeps the query.
            System.String number = queryStart < 0 ? rawText.Substring(4) : rawText.Substring(4, queryStart - 4);
            return new TelParsedResult(number, telURI, null);
        }
    }
}
