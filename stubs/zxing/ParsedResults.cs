// Stand-in for the com.google.zxing C# port: the parsed result kinds that src/com does not hold.
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace com.google.zxing.client.result
{
    public sealed class URIParsedResult : ParsedResult
    {
        public URIParsedResult(string uri, string title)
            : base(ParsedResultType.URI)
        {
            uri = uri.Trim();
            // No scheme (a colon followed by a port does not count): taken as a web address.
            URI = Regex.IsMatch(uri, @"^[A-Za-z][A-Za-z0-9+.\-]*:(?!\d)") ? uri : "http://" + uri;
            Title = title;
        }

        public string URI { get; private set; }

        public string Title { get; private set; }

        public override string DisplayResult
        {
            get
            {
                StringBuilder result = new StringBuilder(30);
                maybeAppend(Title, result);
                maybeAppend(URI, result);
                return result.ToString();
            }
        }
    }

    public sealed class EmailAddressParsedResult : ParsedResult
    {
        public EmailAddressParsedResult(string emailAddress, string subject, string body, string mailtoURI)
            : base(ParsedResultType.EMAIL_ADDRESS)
        {
            // mailtoURI is ignored and not exposed, unlike ZXing's EmailAddressParsedResult, which
            // keeps it as MailtoURI.
            EmailAddress = emailAddress;
            Subject = subject;
            Body = body;
        }

        public string EmailAddress { get; private set; }

        public string Subject { get; private set; }

        public string Body { get; private set; }

        public override string DisplayResult
        {
            get
            {
                StringBuilder result = new StringBuilder(30);
                maybeAppend(EmailAddress, result);
                maybeAppend(Subject, result);
                maybeAppend(Body, result);
                return result.ToString();
            }
        }
    }

    public sealed class ProductParsedResult : ParsedResult
    {
        public ProductParsedResult(string productID, string normalizedProductID)
            : base(ParsedResultType.PRODUCT)
        {
            // normalizedProductID is ignored and not exposed, unlike ZXing's ProductParsedResult,
            // which keeps it as NormalizedProductID.
            ProductID = productID;
        }

        public string ProductID { get; private set; }

        public override string DisplayResult
        {
            get { return ProductID; }
        }
    }

    public sealed class AddressBookParsedResult : ParsedResult
    {
        internal AddressBookParsedResult(string[] names, string org, string[] emails, string[] addresses, string[] phoneNumbers, string url, string note)
            : base(ParsedResultType.ADDRESSBOOK)
        {
            Names = names;
            Org = org;
            Emails = emails;
            Addresses = addresses;
            PhoneNumbers = phoneNumbers;
            URL = url;
            Note = note;
        }

        public string[] Names { get; private set; }

        public string Org { get; private set; }

        public string[] Emails { get; private set; }

        public string[] Addresses { get; private set; }

        public string[] PhoneNumbers { get; private set; }

        public string URL { get; private set; }

        public string Note { get; private set; }

        public override string DisplayResult
        {
            get
            {
                StringBuilder result = new StringBuilder(100);
                maybeAppend(Names, result);
                maybeAppend(Org, result);
                maybeAppend(Addresses, result);
                maybeAppend(PhoneNumbers, result);
                maybeAppend(Emails, result);
                maybeAppend(URL, result);
                maybeAppend(Note, result);
                return result.ToString();
            }
        }
    }

    public sealed class CalendarParsedResult : ParsedResult
    {
        internal CalendarParsedResult(string summary, DateTime start, DateTime? end, bool allDay, string location, string description)
            : base(ParsedResultType.CALENDAR)
        {
            Summary = summary;
            Start = start;
            End = end;
            AllDay = allDay;
            Location = location;
            Description = description;
        }

        public string Summary { get; private set; }

        public DateTime Start { get; private set; }

        public DateTime? End { get; private set; }

        public bool AllDay { get; private set; }

        public string Location { get; private set; }

        public string Description { get; private set; }

        /// <summary>Summary, start, end (dates only for an all-day event), location, description.</summary>
        public override string DisplayResult
        {
            get
            {
                string format = AllDay ? "d" : "g";
                StringBuilder result = new StringBuilder(100);
                maybeAppend(Summary, result);
                maybeAppend(Start.ToString(format), result);
                maybeAppend(End == null ? null : End.Value.ToString(format), result);
                maybeAppend(Location, result);
                maybeAppend(Description, result);
                return result.ToString();
            }
        }
    }

    public sealed class TextParsedResult : ParsedResult
    {
        public TextParsedResult(string text, string language)
            : base(ParsedResultType.TEXT)
        {
            // language is ignored and not exposed, unlike ZXing's TextParsedResult, which keeps it
            // as Language.
            Text = text;
        }

        public string Text { get; private set; }

        public override string DisplayResult
        {
            get { return Text; }
        }
    }
}
