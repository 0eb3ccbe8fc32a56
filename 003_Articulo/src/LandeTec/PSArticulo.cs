/*
 * Loads one article's definition into a COM-visible object. DefinicionArticulo resolves the
 * caller's code to a principal code, then reads the article row, its base unit, the unit tied to
 * the scanned code, both tax definitions and its currency's exchange rate, and stores each result
 * in an internal field. The public read-only properties only expose those fields, so a client
 * calls DefinicionArticulo first and reads the properties afterwards. All queries go through the
 * static Conexiones class, which DefinicionArticulo points at the given connection string before
 * the first catalogue query. Each call overwrites the article, unit, tax and currency fields, with
 * defaults where a lookup finds nothing.
 */
using PS_Conexiones;
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace LandeTec
{
    /// <summary>
    /// AutoDual generates a dual class interface and ComVisible exposes the type, so COM clients
    /// can create Articulo and bind to its members late or early.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]

    public class Articulo
    {
        /// <summary>
        /// State filled by DefinicionArticulo. Until the first call every flag is false, every
        /// number zero and every string empty, except the three dates, which the constructor sets
        /// to today.
        /// </summary>
        internal bool bEsTiempoAire = false;
        internal bool bImp1Gravable = false;
        internal bool bImp1Integrado = false;
        internal bool bImp2Integrado = false;
        internal bool bGeneraPuntos = false;
        internal bool bArtCaduca = false;
        internal int iCodImpuesto1 = 0;
        internal int iCodImpuesto2 = 0;
        internal int iCodMoneda = 0;
        internal decimal cMargenUtil = 0;
        internal decimal cPorImpuesto1 = 0;
        internal decimal cPorImpuesto2 = 0;
        internal decimal cTipoCambio = 0;
        internal decimal cEquiv = 0;
        internal string sCodigoArtic = "";
        internal string sDescripcion1 = "";
        internal string sDescripcion2 = "";
        internal string sUnidadBaseArt = "";
        internal string sUnidadPorCodigo = "";
        internal string sMensajeDevuelto = "";
        internal DateTime dFechaUltCom = new DateTime();
        internal DateTime dFechaAlta = new DateTime();
        internal DateTime dFechaCamPre = new DateTime();
        internal decimal cCuotaBaseImpuesto1 = 0;
        internal decimal cCuotaBaseImpuesto2 = 0;
        /// <summary>
        /// Read-only views of the fields, meaningful only after DefinicionArticulo has run; a
        /// second call replaces them.
        /// </summary>
        public string MensajeDevuelto { get { return sMensajeDevuelto; } }
        public bool Impuesto1Gravable { get { return bImp1Gravable; } }
        public bool Impuesto1Integrado { get { return bImp1Integrado; } }
        public bool Impuesto2Integrado { get { return bImp2Integrado; } }
        public bool ArticuloGeneraPuntos { get { return bGeneraPuntos; } }
        public bool EsRecargaDeTiempoAire { get { return bEsTiempoAire; } }
        public bool ArticuloConCaducidadActiva { get { return bArtCaduca; } }
        public string CodigoPrincipalArticulo { get { return sCodigoArtic; } }
        public string Descripcion1Articulo { get { return sDescripcion1; } }
        public string Descripcion2Articulo { get { return sDescripcion2; } }
        public string UnidadBaseArticulo { get { return sUnidadBaseArt; } }
        public string UnidadCodigoArticulo { get { return sUnidadPorCodigo; } }
        public int CodigoImpuesto1 { get { return iCodImpuesto1; } }
        public int CodigoImpuesto2 { get { return iCodImpuesto2; } }
        public int CodigoDeMoneda { get { return iCodMoneda; } }
        public decimal PorcentajeImpuesto1 { get { return cPorImpuesto1; } }
        public decimal PorcentajeImpuesto2 { get { return cPorImpuesto2; } }
        public decimal TipoDeCambio { get { return cTipoCambio; } }
        public decimal MargenDeUtilidad { get { return cMargenUtil; } }
        public DateTime FechaDeUltimaCompra { get { return dFechaUltCom; } }
        public DateTime FechaDeAlta { get { return dFechaAlta; } }
        public DateTime FechaDeCambioDePrecio { get { return dFechaCamPre; } }
        public decimal CuotaBaseImpuesto1 { get { return cCuotaBaseImpuesto1; } }
        public decimal CuotaBaseImpuesto2 { get { return cCuotaBaseImpuesto2; } }

        public Articulo()
        {
            Class_Initialize();
        }

        /// <summary>
        /// Sets the three dates to today with no time part. The constructor calls it, and
        /// DefinicionArticulo calls it again for a missing article so those dates keep no earlier
        /// article's values.
        /// </summary>
        void Class_Initialize()
        {
            dFechaUltCom = System.DateTime.Today;
            dFechaAlta = System.DateTime.Today;
            dFechaCamPre = System.DateTime.Today;
        }

        /// <summary>
        /// Returns true only when tblCatArticulos has a row for the principal code. The unit, tax
        /// and currency lookups run in either case and never change the result.
        /// </summary>
        public bool DefinicionArticulo(string CadenaDeConexion, ref string CodigoDeArticulo)
        {
            bool bResultado = false;
            DataTable dtArticulos;

            ValidacionArticulo psValidarArt;
            psValidarArt = new ValidacionArticulo();
            // The principal code is the key for the catalogue and base-unit queries, while the
            // caller's own code is kept for the barcode unit query and the not-found message.
            sCodigoArtic = psValidarArt.CodigoPrincipalDelArticulo(CadenaDeConexion, CodigoDeArticulo);
            bEsTiempoAire = psValidarArt.ValidarArticulo(CadenaDeConexion, CodigoDeArticulo, ValidacionArticulo.PSValidacionDeArticulo.EsTiempoAire);
            psValidarArt = null;

            // Points the static Conexiones state at this connection string; every Conexiones call
            // below runs on that configuration.
            Conexiones.Conexion(CadenaDeConexion);
            dtArticulos = new System.Data.DataTable();
            dtArticulos = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD1_ART,DES1_ART,DES2_ART,COD_IMP,IMP2_ART,COD_MON,FEC_UCO,FEC_UCP,FEC_ING,PTO_MAR,REST_PTOS,ART_CAD FROM tblCatArticulos WHERE COD1_ART='" + Conexiones.TextoSeguro(sCodigoArtic) + "';");
            if (dtArticulos.Rows.Count != 0)
            {
                sDescripcion1 = dtArticulos.Rows[0]["DES1_ART"].ToString();
                sDescripcion2 = dtArticulos.Rows[0]["DES2_ART"].ToString();
                iCodImpuesto1 = Convert.ToInt32(dtArticulos.Rows[0]["COD_IMP"].ToString());
                iCodImpuesto2 = Convert.ToInt32(dtArticulos.Rows[0]["IMP2_ART"].ToString());
                iCodMoneda = Convert.ToInt32(dtArticulos.Rows[0]["COD_MON"].ToString());
                cMargenUtil = Convert.ToDecimal(dtArticulos.Rows[0]["PTO_MAR"].ToString());
                dFechaUltCom = Convert.ToDateTime(dtArticulos.Rows[0]["FEC_UCO"]);
                dFechaCamPre = Convert.ToDateTime(dtArticulos.Rows[0]["FEC_UCP"]);
                dFechaAlta = Convert.ToDateTime(dtArticulos.Rows[0]["FEC_ING"]);
                // The flag is inverted: REST_PTOS equal to 0 means the article generates points,
                // and any other value means it does not.
                if (Convert.ToByte(dtArticulos.Rows[0]["REST_PTOS"].ToString()) == 0)
                    bGeneraPuntos = true;
                else
                    bGeneraPuntos = false;
                if (Convert.ToByte(dtArticulos.Rows[0]["ART_CAD"].ToString()) != 0)
                    bArtCaduca = true;
                else
                    bArtCaduca = false;
                bResultado = true;
            }
            else
            {
                // Resets the article fields so nothing from an earlier call survives. With both
                // tax codes and the currency at 0, the later lookups then query tax code 0 and
                // currency 1.
                sMensajeDevuelto = "Artículo no encontrado: " + CodigoDeArticulo;
                sDescripcion1 = ""; sDescripcion2 = "";
                iCodImpuesto1 = 0; iCodImpuesto2 = 0; iCodMoneda = 0; cMargenUtil = 0;
                bGeneraPuntos = false; bArtCaduca = false;
                Class_Initialize();
            }
            dtArticulos.Clear();

            sUnidadBaseArt = Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + Conexiones.TextoSeguro(sCodigoArtic) + "') AND (EQV_UND=1);");
            // DevuelveValorConSentencia yields an empty string when no row matches or the query
            // fails, so with no unit of equivalence 1 the base unit defaults to PZA.
            if (sUnidadBaseArt.Length == 0) sUnidadBaseArt = "PZA";
            // Looks the caller's original code up as a barcode, so a barcode bound to a specific
            // unit reports that unit; without a match the base unit is used.
            sUnidadPorCodigo = Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_UND FROM tblUndCosPreArt WHERE COD_BARRAS='" + Conexiones.TextoSeguro(CodigoDeArticulo) + "';");
            if (sUnidadPorCodigo.Length == 0) sUnidadPorCodigo = sUnidadBaseArt;

            // Reads the percentage, the GRAVA_IMP and INTEGRA_IMP flags (any nonzero byte counts
            // as true) and the IMPTE_IMP amount. With no matching row, for example tax code 0
            // after a missing article, all four fall back to zero or false.
            dtArticulos = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT POR_IMP,GRAVA_IMP,INTEGRA_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + iCodImpuesto1 + ";");
            if (dtArticulos.Rows.Count != 0)
            {
                cPorImpuesto1 = Convert.ToDecimal(dtArticulos.Rows[0]["POR_IMP"].ToString());
                if (Convert.ToByte(dtArticulos.Rows[0]["GRAVA_IMP"].ToString()) != 0)
                    bImp1Gravable = true;
                else
                    bImp1Gravable = false;
                if (Convert.ToByte(dtArticulos.Rows[0]["INTEGRA_IMP"].ToString()) != 0)
                    bImp1Integrado = true;
                else
                    bImp1Integrado = false;
                cCuotaBaseImpuesto1 = Convert.ToDecimal(dtArticulos.Rows[0]["IMPTE_IMP"].ToString());
            }
            else
            {
                cPorImpuesto1 = 0;
                bImp1Gravable = false;
                bImp1Integrado = false;
                cCuotaBaseImpuesto1 = 0;
            }
            dtArticulos.Clear();

            // Tax 2 reads the same columns except GRAVA_IMP, so there is no taxable flag for it.
            dtArticulos = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT POR_IMP,INTEGRA_IMP, EN_IMPORTE, IMPTE_IMP FROM tblImpuestos WHERE COD_IMP=" + iCodImpuesto2 + ";");
            if (dtArticulos.Rows.Count != 0)
            {
                cPorImpuesto2 = Convert.ToDecimal(dtArticulos.Rows[0]["POR_IMP"].ToString());
                if (Convert.ToByte(dtArticulos.Rows[0]["INTEGRA_IMP"].ToString()) != 0)
                    bImp2Integrado = true;
                else
                    bImp2Integrado = false;
                cCuotaBaseImpuesto2 = Convert.ToDecimal(dtArticulos.Rows[0]["IMPTE_IMP"].ToString());
            }
            else
            {
                cPorImpuesto2 = 0;
                bImp2Integrado = false;
                cCuotaBaseImpuesto2 = 0;
            }
            dtArticulos.Clear();
            // Currency code 0, from a missing article or a zero column, is treated as currency 1
            // before the rate lookup.
            if (iCodMoneda == 0) iCodMoneda = 1;

            // With no row for the currency the rate is 1. For example, code 0 becomes 1, and if
            // tblMonedas has no row for 1 either, TipoDeCambio is 1.
            dtArticulos = Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT TIP_CAM FROM tblMonedas WHERE COD_MON=" + iCodMoneda + ";");
            if (dtArticulos.Rows.Count != 0)
                cTipoCambio = Convert.ToDecimal(dtArticulos.Rows[0]["TIP_CAM"].ToString());
            else
                cTipoCambio = 1;
            dtArticulos.Clear();

            dtArticulos.Dispose();
            return bResultado;
        }
    }
}
