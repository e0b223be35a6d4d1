/*
 * Parses "urlto:title:uri" text into a URI result. Text with the wrong prefix or with no second
 * colon yields null.
 */
using System;

namespace com.google.zxing.client.result
{
    sealed class URLTOResultParser
    {

        private URLTOResultParser() { }

        public static URIParsedResult parse(Result result)
        {
            String s = result.Text;
            if (s == null || !(s.StartsWith("urlto:") || s.StartsWith("URLTO:")))
            {
                return null;
            }
            int nextColon = s.IndexOf(':', 6);
            if (nextColon < 0)
            {
                return null;
            }
            String title = nextColon <= 6 ? null : s.Substring(6, nextColon - 6);
            String uri = s.Substring(nextColon + 1);
            return new URIParsedResult(uri, title);
        }
    }
}
