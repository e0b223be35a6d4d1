// Stand-in for the com.google.zxing C# port: ResultParser, which turns a Result into a ParsedResult (ZXing.Net does most kinds).
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Z = ZXing.Client.Result;

namespace com.google.zxing.client.result
{
    public enum ParsedResultType
    {
        ADDRESSBOOK,
        EMAIL_ADDRESS,
        PRODUCT,
        URI,
        TEXT,
        ANDROID_INTENT,
        GEO,
        TEL,
        SMS,
        CALENDAR,
        MOBILETAG_RICH_WEB,
        ISBN,
        NDEF_SMART_POSTER
    }

    public abstract class ResultParser
    {
        /// <summary>The app's own parsers first, then ZXing.Net's, its result turned into these classes.</summary>
        public static ParsedResult parseResult(Result theResult)
        {
            ParsedResult own = EmailAddressResultParser.parse(theResult);
            if (own == null) own = TelResultParser.parse(theResult);
            if (own == null) own = ProductResultParser.parse(theResult);
            if (own == null) own = URLTOResultParser.parse(theResult);
            if (own != null)
            {
                return own;
            }
            string text = theResult.Text;
            ZXing.BarcodeFormat format = (ZXing.BarcodeFormat)Enum.Parse(typeof(ZXing.BarcodeFormat), theResult.BarcodeFormat.ToString());
            Z.ParsedResult z;
            try
            {
                z = Z.ResultParser.parseResult(new ZXing.Result(text, null, null, format));
            }
            catch (KeyNotFoundException)
            {
                // ZXing.Net's sms:/mms: parser fails on a query with only one of subject and body
                if (!Regex.IsMatch(text, "^[sm]ms:", RegexOptions.IgnoreCase))
                {
                    throw;
                }
                Dictionary<string, string> query = parseNameValuePairs(text);
                string subject, body;
                query.TryGetValue("subject", out subject);
                query.TryGetValue("body", out body);
                return new SMSParsedResult(text, text.Substring(4, text.IndexOf('?') - 4), null, subject, body, null);
            }
            if (z is Z.AddressBookParsedResult)
            {
                Z.AddressBookParsedResult a = (Z.AddressBookParsedResult)z;
                return new AddressBookParsedResult(a.Names, a.Org, a.Emails, a.Addresses, a.PhoneNumbers, a.URLs == null || a.URLs.Length == 0 ? null : a.URLs[0], a.Note);
            }
            if (z is Z.EmailAddressParsedResult)
            {
                Z.EmailAddressParsedResult e = (Z.EmailAddressParsedResult)z;
                string to = e.Tos == null || e.Tos.Length == 0 ? null : e.Tos[0];
                return new EmailAddressParsedResult(to, e.Subject, e.Body, "mailto:" + to);
            }
            if (z is Z.ProductParsedResult)
            {
                Z.ProductParsedResult p = (Z.ProductParsedResult)z;
                return new ProductParsedResult(p.ProductID, p.NormalizedProductID);
            }
            if (z is Z.URIParsedResult)
            {
                Z.URIParsedResult u = (Z.URIParsedResult)z;
                return new URIParsedResult(u.URI, u.Title);
            }
            if (z is Z.GeoParsedResult)
            {
                Z.GeoParsedResult g = (Z.GeoParsedResult)z;
                return new GeoParsedResult(g.GeoURI, g.Latitude, g.Longitude, g.Altitude);
            }
            if (z is Z.TelParsedResult)
            {
                Z.TelParsedResult t = (Z.TelParsedResult)z;
                return new TelParsedResult(t.Number, t.TelURI, t.Title);
            }
            if (z is Z.SMSParsedResult)
            {
                Z.SMSParsedResult s = (Z.SMSParsedResult)z;
                return new SMSParsedResult(s.SMSURI, s.Numbers[0], s.Vias == null ? null : s.Vias[0], s.Subject, s.Body, null);
            }
            if (z is Z.CalendarParsedResult)
            {
                Z.CalendarParsedResult c = (Z.CalendarParsedResult)z;
                // ZXing.Net keeps a UTC time (one ending in Z) as written and marks it Local; the port showed it in local time.
                Func<DateTime, DateTime> local = d => d.Kind == DateTimeKind.Local ? DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime() : d;
                return new CalendarParsedResult(c.Summary, local(c.Start), c.End == null ? c.End : local(c.End.Value), c.isStartAllDay(), c.Location, c.Description);
            }
            if (z is Z.ISBNParsedResult)
            {
                return new ISBNParsedResult(((Z.ISBNParsedResult)z).ISBN);
            }
            return new TextParsedResult(text, null);
        }

        /// <summary>Every value that follows prefix up to an unescaped endChar, unescaped; null when none.</summary>
        protected internal static string[] matchPrefixedField(string prefix, string rawText, char endChar, bool trim)
        {
            List<string> found = new List<string>();
            int i = rawText.IndexOf(prefix, StringComparison.Ordinal);
            while (i >= 0)
            {
                int start = i + prefix.Length;
                int end = start;
                while (end < rawText.Length && rawText[end] != endChar)
                {
                    end += rawText[end] == '\\' ? 2 : 1;
                }
                if (end >= rawText.Length)
                {
                    break;
                }
                string value = Regex.Replace(rawText.Substring(start, end - start), @"\\(.)", "$1");
                if (trim)
                {
                    value = value.Trim();
                }
                if (value.Length > 0)
                {
                    found.Add(value);
                }
                i = rawText.IndexOf(prefix, end + 1, StringComparison.Ordinal);
            }
            return found.Count == 0 ? null : found.ToArray();
        }

        protected internal static string matchSinglePrefixedField(string prefix, string rawText, char endChar, bool trim)
        {
            string[] values = matchPrefixedField(prefix, rawText, endChar, trim);
            return values == null ? null : values[0];
        }

        /// <summary>The URL-decoded name=value pairs after '?', or null when there is no '?'.</summary>
        protected internal static Dictionary<string, string> parseNameValuePairs(string uri)
        {
            int query = uri.IndexOf('?');
            if (query < 0)
            {
                return null;
            }
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            foreach (string pair in uri.Substring(query + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    pairs[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return pairs;
        }
    }

    internal static class EmailDoCoMoResultParser
    {
        /// <summary>One '@' with a plain local part before it and a dotted domain after it.</summary>
        internal static bool isBasicallyValidEmailAddress(string email)
        {
            // This check is stricter than ZXing's, which only needs the allowed characters and at
            // least one '@'. Here an address such as "user@host", with no dot in the domain, is
            // refused, and so is one with a second '@'.
            return email != null && Regex.IsMatch(email, @"^[A-Za-z0-9._%+\-!#$&'*/=?^`{|}~]+@[A-Za-z0-9\-]+(\.[A-Za-z0-9\-]+)+\z");
        }
    }
}
