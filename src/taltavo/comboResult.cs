using com.google.zxing;
using com.google.zxing.client.result;

namespace taltavo
{
    /// <summary>
    /// A decoded code: the raw result and what the parser made of it.
    /// </summary>
    public class comboResult
    {
        public Result ResultadoNoParseado { get; set; }
        public ParsedResult ResultadoParseado { get; set; }

        public comboResult(Result noParseado, ParsedResult parseado)
        {
            ResultadoNoParseado = noParseado;
            ResultadoParseado = parseado;
        }
    }
}
