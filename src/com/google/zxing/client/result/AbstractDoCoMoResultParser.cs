/*
 * Gives subclasses DoCoMo-style field matching by delegating to the ResultParser prefix helpers
 * with ';' as the field terminator. The first helper returns a string array and the second a
 * single string, and both pass the prefix, raw text and trim flag through unchanged.
 */
using System;

namespace com.google.zxing.client.result
{
    /// <summary> Superclass for classes encoding DoCoMo email and address book types per
    /// http://www.nttdocomo.co.jp/english/service/imode/make/content/barcode/function/application/addressbook/index.html
    /// . 
    /// 
    /// </summary>
    internal abstract class AbstractDoCoMoResultParser:ResultParser
    {

        internal static System.String[] matchDoCoMoPrefixedField(System.String prefix, System.String rawText, bool trim)
        {
            return ResultParser.matchPrefixedField(prefix, rawText, ';', trim);
        }

        internal static System.String matchSingleDoCoMoPrefixedField(System.String prefix, System.String rawText, bool trim)
        {
            return ResultParser.matchSinglePrefixedField(prefix, rawText, ';', trim);
        }
    }
}
