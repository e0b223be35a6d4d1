/*
 * Holds a book-identifying number as a read-only parsed result whose display text is the stored
 * number, tagged with the ISBN result type.
 */
namespace com.google.zxing.client.result
{
    /// <summary>
    /// Represents a book-identifying number
    /// </summary>
    public sealed class ISBNParsedResult : ParsedResult
    {
        private string isbn;

        public string ISBN
        {
            get { return isbn; }
        }

        public override string DisplayResult
        {
            get { return isbn; }
        }

        internal ISBNParsedResult(string isbn)
            : base(ParsedResultType.ISBN)
        {
            this.isbn = isbn;
        }
    }
}
