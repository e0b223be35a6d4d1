/*
 * One history entry that is stored through data contract serialization; from its four stored
 * members it derives, on each read, a one-line title, a localized type name and a relative date.
 */
using System;
using System.Runtime.Serialization;

namespace taltavo
{
    /// <summary>
    /// One code of the history, kept in IsolatedStorageSettings; only the DataMembers are stored.
    /// </summary>
    [DataContract]
    public class qrClass
    {
        [DataMember]
        public string TextoFull { get; set; }

        [DataMember]
        public string Titulo { get; set; }

        // ParsedResultType name, e.g. "SMS"
        [DataMember]
        public string Tipo { get; set; }

        [DataMember]
        public DateTime Fecha { get; set; }

        public qrClass(string texto, string titulo, string tipo, DateTime fecha)
        {
            TextoFull = texto;
            Titulo = titulo;
            Tipo = tipo;
            Fecha = fecha;
        }

        public string TituloUnaLinea
        {
            // Turns each line break into one space, so "a\r\nb\nc" becomes "a b c"; CRLF is
            // replaced first so it yields one space, not two.
            get { return Titulo.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '); }
        }

        public string TipoTraducido
        {
            // Looks up the key "tipoQR_" + Tipo, for example tipoQR_SMS; a key that is not in the
            // resources gives null.
            get { return tipoStrings.ResourceManager.GetString("tipoQR_" + Tipo); }
        }

        public string FechaRelativa
        {
            get { return relativeDate.ToRelativeDate(Fecha); }
        }
    }
}
