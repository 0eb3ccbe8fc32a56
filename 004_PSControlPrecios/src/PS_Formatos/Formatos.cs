/*
 * Builds date and time literals for SQL text and provides small string helpers as static methods
 * with no shared state. The back-end byte uses the 2, 3 and 4 codes returned by
 * Conexiones.DevuelveManejadorBaseDeDatos.
 */
using System;
using System.Text;
using System.Data;

namespace PS_Formatos
{
    class Formatos
    {
        /// <summary>
        /// "0#" pads each part to at least two digits, so month 3 prints as 03. Code 2 wraps
        /// year/month/day in # signs, codes 3 and 4 give a quoted dash-separated value, and any
        /// other code gives a quoted value with no separators.
        /// </summary>
        public static String GenerarFecha(DateTime dtFecha, Byte bytManejador )
        {
            String functionReturnValue = "";
            switch (bytManejador)
            {
                case (0x2):  //Access compilado
                    functionReturnValue = "#" + dtFecha.Year.ToString("0#") + "/" + dtFecha.Month.ToString("0#") + "/" + dtFecha.Day.ToString("0#") + "#";
                    break;
                case (0x3):  //SQL
                    functionReturnValue = "'" + dtFecha.Year.ToString("0#") + "-" + dtFecha.Month.ToString("0#") + "-" + dtFecha.Day.ToString("0#") + "'";
                    break;
                case (0x4):  //MySQL
                    functionReturnValue = "'" + dtFecha.Year.ToString("0#") + "-" + dtFecha.Month.ToString("0#") + "-" + dtFecha.Day.ToString("0#") + "'";
                    break;
                default:   //Cualquier otro (SQL)
                    functionReturnValue = "'" + dtFecha.Year.ToString("0#") + dtFecha.Month.ToString("0#") + dtFecha.Day.ToString("0#") + "'";
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Code 2 wraps the 24-hour time in # signs; any other code quotes it.
        /// </summary>
        public static String GenerarHora(DateTime dtHora, Byte bytManejador )
        {
            String functionReturnValue = "";
            switch (bytManejador)
            {
                case (0x2):     //Access compilado
                    functionReturnValue = "#" + dtHora.Hour.ToString("0#") + ":" + dtHora.Minute.ToString("0#") + ":" + dtHora.Second.ToString("0#") + "#";
                    break;
                default:        //Cualquier otro (SQL)
                    functionReturnValue = "'" + dtHora.Hour.ToString("0#") + ":" + dtHora.Minute.ToString("0#") + ":" + dtHora.Second.ToString("0#") + "'";
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// A non-ASCII first character is encoded as 63, the question mark, and an empty string
        /// throws.
        /// </summary>
        public static int Asc(String s )
        {
            return System.Text.Encoding.ASCII.GetBytes(s)[0] ;
        }
        public static char Chr(int c)
        {
            return Convert.ToChar(c);
        }
        /// <summary>
        /// Reverses UTF-16 code units, so a surrogate pair comes back in the wrong order.
        /// </summary>
        public static String InvertirCadena(String sCadenaOriginal )
        {
            System.Array sCadenaInvertida = sCadenaOriginal.ToCharArray();
            Array.Reverse(sCadenaInvertida);
            char[] charArray = (char[])sCadenaInvertida;
            return new String(charArray);
        }
        public static String ReemplazarCadena(String sCadenaOriginal, String sCadenaBuscada, String sCadenaNueva )
        {
            return sCadenaOriginal.Replace(sCadenaBuscada, sCadenaNueva);
        }
    }
}
