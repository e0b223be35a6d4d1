/*
 * Holds a phone number, its tel URI and an optional title, all fixed at construction and reported
 * as type TEL. The display text is built from the number and the title only, through the base
 * class's maybeAppend.
 */
using System;
using System.Text;

namespace com.google.zxing.client.result
{
    public sealed class TelParsedResult : ParsedResult
    {
        private readonly String number;
        private readonly String telURI;
        private readonly String title;


        public String Number
        {
            get { return number; }
        }

        /// <summary>
        /// Gets the tel URI.
        /// </summary>
        /// <value>The tel URI.</value>
        public String TelURI
        {
            get { return telURI; }
        }

        public String Title
        {
            get { return title; }
        }

        /// <summary>
        /// Gets the display result.
        /// </summary>
        /// <value>The display result.</value>
        public override String DisplayResult
        {
            // The number is appended before the title. The tel URI never appears in the display
            // text. The capacity of 20 is only the builder's initial size.
            get
            {
                StringBuilder result = new StringBuilder(20);
                maybeAppend(number, result);
                maybeAppend(title, result);
                return result.ToString();
            }
        }

        public TelParsedResult(String number, String telURI, String title)
            : base(ParsedResultType.TEL)
        {
            this.number = number;
            this.telURI = telURI;
            this.title = title;
        }
    }
}
