/*
 * Declares two small enums, one of one value and one of two.
 */
namespace QRCodeOffline
{
    public enum tipoWin
    {
        camara
    }

    public enum tipoWinLeido
    {
        leyendo,
        copiando
    }
}
