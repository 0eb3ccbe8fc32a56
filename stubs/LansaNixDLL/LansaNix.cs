// Stand-in for LansaNixDLL.LansaNix, the outside formula evaluator that PS_ControlPrecios.DevuelvePrecios calls.
// It holds only the members DevuelvePrecios uses and really evaluates: numbers, symbols set by EvalModificarSimbolo,
// + - * / and parentheses; quoted strings are lexed as C_STRING tokens (ConvFecha turns dates into numbers).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace LansaNixDLL
{
    public class LansaNix
    {
        public readonly int C_STRING = 1;
        public readonly short C_NULO = -1;
        const int C_NUMERO = 2, C_SIMBOLO = 3, C_FIN = 13;

        private Dictionary<string, string> simbolos = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string texto = "";
        private int posicion;

        public int EvalToken { get; private set; }
        public string EvalContenido { get; private set; }

        public void EvalInicia()
        {
            simbolos.Clear();
        }

        public void EvalModificarSimbolo(ref string nombre, ref string valor)
        {
            simbolos[nombre] = valor;
        }

        public void EvalInitLex(ref string formula)
        {
            texto = formula ?? "";
            posicion = 0;
        }

        public void EvalGetToken()
        {
            while (posicion < texto.Length && char.IsWhiteSpace(texto[posicion])) posicion++;
            if (posicion >= texto.Length)
            {
                EvalToken = C_FIN;
                EvalContenido = "";
                return;
            }
            char c = texto[posicion];
            int inicio = posicion;
            string separador = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            if (c == '"' || c == '\'')
            {
                int fin = texto.IndexOf(c, posicion + 1);
                if (fin < 0) fin = texto.Length;
                EvalToken = C_STRING;
                EvalContenido = texto.Substring(posicion + 1, Math.Max(0, fin - posicion - 1));
                posicion = Math.Min(fin + 1, texto.Length);
            }
            else if (char.IsDigit(c) || (separador.IndexOf(c) >= 0 && posicion + 1 < texto.Length && char.IsDigit(texto[posicion + 1])))
            {
                while (posicion < texto.Length && (char.IsDigit(texto[posicion]) || separador.IndexOf(texto[posicion]) >= 0)) posicion++;
                EvalToken = C_NUMERO;
                EvalContenido = texto.Substring(inicio, posicion - inicio);
            }
            else if (char.IsLetter(c) || c == '_')
            {
                while (posicion < texto.Length && (char.IsLetterOrDigit(texto[posicion]) || texto[posicion] == '_')) posicion++;
                EvalToken = C_SIMBOLO;
                EvalContenido = texto.Substring(inicio, posicion - inicio);
            }
            else
            {
                posicion++;
                EvalToken = c;
                EvalContenido = c.ToString();
            }
        }

        public string EvalEvaluar(ref string formula, ref short tipo, ref short decimales, ref string mensaje)
        {
            mensaje = "";
            tipo = C_NUMERO;
            EvalInitLex(ref formula);
            EvalGetToken();
            try
            {
                decimal? valor = Expresion();
                if (EvalToken != C_FIN) throw new FormatException("Error de sintaxis en '" + EvalContenido + "'");
                if (valor == null)
                {
                    decimales = C_NULO;
                    return "";
                }
                decimales = (short)((decimal.GetBits(valor.Value)[3] >> 16) & 0xFF);
                return valor.Value.ToString(CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                mensaje = ex.Message;
                decimales = C_NULO;
                return "";
            }
        }

        // Expresion := Termino { (+|-) Termino }; Termino := Factor { (*|/) Factor }; a null operand gives null.
        private decimal? Expresion()
        {
            decimal? valor = Termino();
            while (EvalToken == '+' || EvalToken == '-')
            {
                int operador = EvalToken;
                EvalGetToken();
                decimal? derecho = Termino();
                valor = (valor == null || derecho == null) ? null : (operador == '+' ? valor + derecho : valor - derecho);
            }
            return valor;
        }

        private decimal? Termino()
        {
            decimal? valor = Factor();
            while (EvalToken == '*' || EvalToken == '/')
            {
                int operador = EvalToken;
                EvalGetToken();
                decimal? derecho = Factor();
                if (operador == '/' && derecho == 0) throw new DivideByZeroException("División entre cero");
                valor = (valor == null || derecho == null) ? null : (operador == '*' ? valor * derecho : valor / derecho);
            }
            return valor;
        }

        private decimal? Factor()
        {
            string contenido = EvalContenido;
            if (EvalToken == '-' || EvalToken == '+')
            {
                int signo = EvalToken;
                EvalGetToken();
                decimal? valor = Factor();
                return signo == '-' ? -valor : valor;
            }
            if (EvalToken == '(')
            {
                EvalGetToken();
                decimal? valor = Expresion();
                if (EvalToken != ')') throw new FormatException("Falta ')'");
                EvalGetToken();
                return valor;
            }
            if (EvalToken == C_NUMERO)
            {
                EvalGetToken();
                return decimal.Parse(contenido, NumberStyles.Number, CultureInfo.CurrentCulture);
            }
            if (EvalToken == C_SIMBOLO)
            {
                string valor;
                if (!simbolos.TryGetValue(contenido, out valor)) throw new FormatException("Símbolo no definido: " + contenido);
                EvalGetToken();
                if (valor == null || valor.Trim() == "") return null;
                return decimal.Parse(valor, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.CurrentCulture);
            }
            if (EvalToken == C_FIN) return null;
            throw new FormatException("Error de sintaxis en '" + contenido + "'");
        }
    }
}
