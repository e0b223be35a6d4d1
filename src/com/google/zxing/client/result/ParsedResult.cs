using System;
using System.Text;

using System.Linq;

namespace com.google.zxing.client.result
{
    /// <summary> Abstract class representing the result of decoding a barcode, as more than
    /// a String -- as some type of structured data. This might be a subclass which represents
    /// a URL, or an e-mail address. ResultParser.parseResult(Result) will turn a raw
    /// decoded string into the most appropriate type of structured representation.
    /// </summary>
    public abstract class ParsedResult
    {

        /// <summary>
        /// Set once by the subclass constructor; Type only reads it back.
        /// </summary>
        private ParsedResultType type;

        /// <summary> Represents the text to be displayed about the barcode's contents.</summary>
        /// <returns> text, appropriate for user 
        /// </returns>
        public abstract System.String DisplayResult { get; }

        /// <returns> <see cref="ParsedResultType"/> representing the type of data that was decoded 
        /// </returns>
        public virtual ParsedResultType Type
        {
            get
            {
                return type;
            }

        }

        /// <summary>
        /// Subclasses pass their fixed kind; for example, SMSParsedResult passes
        /// ParsedResultType.SMS.
        /// </summary>
        protected internal ParsedResult(ParsedResultType type)
        {
            this.type = type;
        }

        /// <returns> DisplayResult
        /// </returns>
        public override System.String ToString()
        {
            return DisplayResult;
        }

        /// <summary> Appends the value on a new line if it is not empty.</summary>
        public static void  maybeAppend(System.String value, System.Text.StringBuilder result)
        {
            // Null and empty values are skipped. A newline goes only between values, never before
            // the first, so "a" then "b" gives "a\nb".
            if (value != null && value.Length > 0)
            {
                if (result.Length > 0)
                {
                    result.Append('\n');
                }

                result.Append(value);
            }
        }

        /// <summary> Appends each value that is not empty on a new line.</summary>
        public static void  maybeAppend(System.String[] value, System.Text.StringBuilder result)
        {
            if (value != null)
            {
                // Null or empty entries are skipped without leaving a blank line.
                for (int i = 0; i < value.Length; i++)
                {
                    System.String value2 = value[i];
                    if (value2 != null && value2.Length > 0)
                    {
                        if (result.Length > 0)
                        {
                            result.Append('\n');
                        }
                        result.Append(value2);
                    }
                }
            }
        }
    }

    /// <summary> Represents a parsed result that encodes an SMS message.
    /// </summary>
    public sealed class SMSParsedResult:ParsedResult
    {
        public System.String SMSURI
        {
            get
            {
                return smsURI;
            }

        }

        public System.String Number
        {
            get
            {
                return number;
            }

        }

        public System.String Via
        {
            get
            {
                return via;
            }

        }

        public System.String Subject
        {
            get
            {
                return subject;
            }

        }

        public System.String Body
        {
            get
            {
                return body;
            }

        }

        public System.String Title
        {
            get
            {
                return title;
            }

        }

        private System.String smsURI;
        private System.String number;
        private System.String via;
        private System.String subject;
        private System.String body;
        private System.String title;

        /// <summary>
        /// Fields are listed one per line in the order number, via, subject, body, title, and
        /// smsURI is left out. Number "123" with body "hi" and the rest null gives "123\nhi".
        /// </summary>
        public override System.String DisplayResult
        {
            get
            {
                System.Text.StringBuilder result = new System.Text.StringBuilder(100);
                maybeAppend(number, result);
                maybeAppend(via, result);
                maybeAppend(subject, result);
                maybeAppend(body, result);
                maybeAppend(title, result);
                return result.ToString();
            }

        }

        /// <summary>
        /// Any argument may be null, and DisplayResult skips the null ones.
        /// </summary>
        public SMSParsedResult(System.String smsURI, System.String number, System.String via, System.String subject, System.String body, System.String title):base(ParsedResultType.SMS)
        {
            this.smsURI = smsURI;
            this.number = number;
            this.via = via;
            this.subject = subject;
            this.body = body;
            this.title = title;
        }
    }
}
