/*
 * Turns decoded text into an email result in one of two ways. The first is the mailto: form, where
 * the address, subject and body can come from the part before "?" and from query parameters. The
 * second is a bare address that passes EmailDoCoMoResultParser.isBasicallyValidEmailAddress.
 * Anything else yields null.
 */
using System;
using System.Collections.Generic;


namespace com.google.zxing.client.result
{
    /// <summary>Implements <seealso cref="EmailAddressParsedResult"/>.</summary>
    sealed class EmailAddressResultParser : ResultParser
    {
        /// <summary>Determines if the specified <see cref="Result" /> can be handled by <code>EmailAddressResultParser</code>.</summary>
        /// <param name="result">The result.</param>
        /// <returns>The parsed result, or null.</returns>
        public static EmailAddressParsedResult parse(Result result)
        {
            String rawText = result.Text;
            if (rawText == null)
            {
                return null;
            }

            String emailAddress;
            if (rawText.StartsWith("mailto:") || rawText.StartsWith("MAILTO:"))
            {
                // If it starts with mailto:, assume it is definitely trying to be an email address
                emailAddress = rawText.Substring(7);
                int queryStart = emailAddress.IndexOf('?');
                if (queryStart >= 0)
                {
                    emailAddress = emailAddress.Substring(0, queryStart);
                }
                Dictionary<string, string> nameValuePairs = parseNameValuePairs(rawText);
                String subject = null;
                String body = null;
                if (nameValuePairs != null)
                {
                    if (emailAddress.Length == 0)
                    {
                        nameValuePairs.TryGetValue("to", out emailAddress);
                    }
                    nameValuePairs.TryGetValue("subject", out subject);
                    nameValuePairs.TryGetValue("body", out body);
                }
                return new EmailAddressParsedResult(emailAddress, subject, body, rawText);
            }
            else
            {
                if (!EmailDoCoMoResultParser.isBasicallyValidEmailAddress(rawText))
                {
                    return null;
                }
                emailAddress = rawText;
                // A bare address gets a synthesized "mailto:" form as its raw text.
                return new EmailAddressParsedResult(emailAddress, null, null, "mailto:" + emailAddress);
            }
        }
    }
}
