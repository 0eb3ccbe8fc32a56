/*
 * Answers validation questions about catalogue articles by querying a database through
 * PS_Conexiones.Conexiones: whether a code exists or is principal or alternate, whether it is
 * reserved, a package, a segment or a segmentable, whether it has movements, and whether its sale
 * is restricted at the current time. Public methods, exposed to COM, store the incoming code in
 * static fields, usually resolve it to a principal code with CodigoPrincipalArticulo, and then run
 * SQL built by concatenating values passed through EscaparSql. Results come back as bool, string
 * or enum, and many checks also leave a Spanish text in the static sMensajeDevuelto, read
 * afterwards through MensajeDevuelto. Only a few methods clear that message first, and the state
 * is static, so every instance shares it and a caller should read the message right after the call
 * that set it.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;

namespace LandeTec
{
    /// <summary>
    /// ComVisible together with ClassInterfaceType.AutoDual publishes every public method and
    /// property of this class to COM clients as a dual interface, so renaming, reordering or
    /// changing the signature of a public member changes the interface those clients bind to.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ValidacionArticulo
    {   
        /// <summary>
        /// The explicit values keep each member's number fixed even if members are added or
        /// reordered.
        /// </summary>
        public enum PSProyectos
        {
            PuntoDeVenta = 10,
            Restaurantes = 11,
            Concentrador = 12,
            GeneradorPolizas = 13,
            Compras_Presupuestos = 20,
            Gastos_Tesoreria = 30,
            Liquidaciones = 40,
            EntregaDomicilio = 50,
            ConsultorioAnexo = 60
        }

        /// <summary>
        /// Value returned by ValidarTipoDeCodigo; NoExiste (0) is the result when the code is in
        /// neither the catalogue nor the table of extra codes.
        /// </summary>
        public enum PSTipoDeCodigo
        {
            NoExiste = 0,
            EsCodigoPrincipal = 1,
            EsCodigoAlterno = 2
        }

        /// <summary>
        /// Selects the test run by ValidacionDeArticulo; every member except Ninguno has its own
        /// query or fixed test there, so Ninguno builds no query and always yields false.
        /// </summary>
        public enum PSValidacionDeArticulo
        {
            Ninguno = 0,
            Existe = 1,
            EsArticuloReservado = 2,
            EstaCaducidadActiva = 3,
            EsProducto = 4,
            EsServicio = 5,
            EsTiempoAire = 6,
            EsPaquete = 7,
            EstaEnPaquete = 8,
            EsPaqueteDependiente = 9,
            EstaEnPaqueteDependiente = 10,
            EsRecetaBase = 11,
            EsRecetaModificable = 12,
            EsSegmento = 13,
            EsSegmentable = 14,
            VentaSoloUnidadBase = 15,
            VentaPermitida = 16,
            EsMercancia_y_Consignacion = 17,
            EsMercancia = 18,
            EsSoloMercancia = 19,
            EnAgrupaBloqueada = 20,
            EnAgrupaPermCambiaPrecio = 21,
            EnAgrupacionLibre = 22,
            EsPaquetePromocion = 23,
            EstaEnPaquetePromo = 24
        }

        /// <summary>
        /// Selects which counting queries ValidacionDeMovimientos runs; Hay_Movimientos runs all
        /// six, the other members run a subset.
        /// </summary>
        public enum PSValidacionDeMovimientos
        {
            Hay_Movimientos = 0,
            Hay_MovimientosDeAlmacen = 1,
            Hay_CapasDeCostos = 2,
            Hay_EntradasDeAlmacen = 3,
            Hay_SalidasDeAlmacen = 4,
            Hay_Ventas = 5,
            Hay_Compras = 6
        }

        #region Miembros Privados
        /// <summary>
        /// These fields are static, so all instances in the process share them; each public check
        /// overwrites the code fields, and the last check that sets a message decides what
        /// MensajeDevuelto returns.
        /// </summary>
        internal static int iCodigoTipoArticulo = 0;
        /// <summary>
        /// Last code handed to a check, sometimes as typed and sometimes already replaced by its
        /// principal code, depending on the method.
        /// </summary>
        internal static string sCodigoArticulo = "";
        /// <summary>
        /// Principal code most recently resolved through CodigoPrincipalArticulo;
        /// ValidacionDeArticulo sets it to the raw code for the reserved-article test.
        /// </summary>
        internal static string sCodigoPpalArticulo = "";
        /// <summary>
        /// Cleared only by CodigoPrincipalDelArticulo, ValidarTipoDeCodigo and some branches of
        /// ValidarCodigoParaSegmento; other methods write it only when their check hits, so on a
        /// negative result the text from an earlier call can remain.
        /// </summary>
        internal static string sMensajeDevuelto = "";
        internal static PSProyectos psProyectoActual = PSProyectos.PuntoDeVenta;
        #endregion

        #region Miembros Públicos

        /// <summary>
        /// Reads the shared static message, so it reflects the most recent call on any instance,
        /// not only this one.
        /// </summary>
        public string MensajeDevuelto
        {
            get { return sMensajeDevuelto; }
        }

        public int CodigoTipoDeArticulo
        {
            get { return iCodigoTipoArticulo; }
        }

        //Formulario
        public string CodigoPrincipalDelArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // The lookup below never writes a message, so after this method MensajeDevuelto is
            // always empty.
            sMensajeDevuelto = "";
            // Yields the owning principal code for an extra code, the catalogue's stored spelling
            // for a principal code, or the input unchanged when neither table knows it.
            sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, CodigoDeArticulo);
            return sCodigoPpalArticulo;
        } //Método

        //Formulario
        public PSTipoDeCodigo ValidarTipoDeCodigo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            sMensajeDevuelto = "";
            PSTipoDeCodigo psCodigoArt = PSTipoDeCodigo.NoExiste;
            sCodigoArticulo = CodigoDeArticulo;
            // The catalogue is searched before the extra codes, so a code present in both tables
            // reports EsCodigoPrincipal.
            psCodigoArt = TipoDeCodigoDelArticulo(CadenaDeConexion, sCodigoArticulo);
            return psCodigoArt;
        }

        //Almacén. Movimientos de almacén.
        public bool ValidarArticulo(string CadenaDeConexion, string CodigoDeArticulo, PSValidacionDeArticulo OpcionDeValidacion)
        {
            bool bRetorno = false;
            sCodigoArticulo = CodigoDeArticulo;
            // The message is not cleared here, so when the result is false MensajeDevuelto may
            // still hold text from an earlier call.
            bRetorno = ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, OpcionDeValidacion);
            return bRetorno;
        }

        //Almacén
        public bool ValidarMovimientos(string CadenaDeConexion, string CodigoDeArticulo, PSValidacionDeMovimientos OpcionDeValidacion)
        {
            bool bRetorno = false;
            sCodigoArticulo = CodigoDeArticulo;
            // On a positive result the message becomes the shared movements text; on false it is
            // left as it was.
            bRetorno = ValidacionDeMovimientos(CadenaDeConexion, sCodigoArticulo, OpcionDeValidacion);
            return bRetorno;
        }

        //Formulario
        public int EmpresaDelArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // 1 is the fallback company when the catalogue row is missing or its COD_EMPRESA comes
            // back empty.
            int iRetorno = 1;
            sCodigoArticulo = CodigoDeArticulo;
            sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            string sCodigoEmpresa = "";
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            // Querying by the principal code makes an extra code report the company of the article
            // it belongs to.
            sCodigoEmpresa = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_EMPRESA FROM tblCatArticulos WHERE COD1_ART='" + EscaparSql(sCodigoPpalArticulo) + "';");
            // A non-numeric COD_EMPRESA makes Convert.ToInt32 throw FormatException, which is not
            // caught here.
            if (sCodigoEmpresa.Length == 0)
                iRetorno = 1;
            else
                iRetorno = Convert.ToInt32(sCodigoEmpresa);
            return iRetorno;
        }

        //Formulario
        public string UnidadBaseDelArticuloCapturado(string CadenaDeConexion, string CodigoDeArticulo)
        {
            string sRetorno = "";
            sCodigoArticulo = CodigoDeArticulo;
            // The code is passed as typed so that UnidadBaseDelArticulo can try it as a barcode
            // before resolving it.
            sRetorno = UnidadBaseDelArticulo(CadenaDeConexion, CodigoDeArticulo);
            return sRetorno;
        }

        //Catálogo de artículos
        public bool ValidarCodigoExtraEnBD(string CadenaDeConexion, string CodigoPrincipal, string CodigoNuevo)
        {
            // True means CodigoNuevo is free to be stored as an extra code of CodigoPrincipal; it
            // starts true and any conflict found below turns it false.
            bool bRetorno = true;
            string sCodigoBD = "";
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            sCodigoBD = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD1_ART FROM tblCatArticulos WHERE COD1_ART='" + EscaparSql(CodigoNuevo) + "';");
            // A conflict with a principal code needs the returned value to equal CodigoNuevo
            // exactly under C# string equality.
            if (sCodigoBD == CodigoNuevo)
                bRetorno = false;
            DataTable dtDatos = new DataTable();
            // The extra-code search is skipped once a principal-code conflict is already known.
            if (bRetorno)
            {
                // Rows owned by CodigoPrincipal itself are excluded, so saving an extra code the
                // same article already has is not reported as a conflict.
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT CODART_EXTRA FROM tblCodArticuloExtra WHERE (COD_ART<>'" + EscaparSql(CodigoPrincipal) + "') AND (CODART_EXTRA='" + EscaparSql(CodigoNuevo) + "');");
                if (dtDatos.Rows.Count != 0)
                {
                    for (int i = 0; i < dtDatos.Rows.Count; i++)
                    {
                        // Each returned row is rechecked with exact string equality before it
                        // counts as a conflict.
                        if (dtDatos.Rows[i]["CODART_EXTRA"].ToString() == CodigoNuevo)
                            bRetorno = false;
                    } //for
                } //Datarow
                dtDatos.Clear();
            }
            dtDatos.Dispose();
            // The message is set only on a conflict; a successful check leaves any earlier message
            // in place.
            if (!bRetorno)
                sMensajeDevuelto = "El código ya está asignado a un artículo";
            return bRetorno;
        }

        //Venta. Está restringido el artículo?
        public bool ArticuloEstaRestringido(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // True when any restriction row of the article's principal code is in force now:
            // current time inside its hour window, today inside its date range when that range is
            // enabled, and today's weekday flag set.
            bool bRetorno = false;
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            sCodigoArticulo = CodigoDeArticulo;
            // sCodigoArticulo keeps the typed code while the query uses the resolved principal
            // code.
            CodigoDeArticulo = CodigoPrincipalArticulo(CadenaDeConexion, CodigoDeArticulo);
            DateTime dtHoy, dtIni, dtFin;
            string sHI, sHF;
            DataTable dtRes = new DataTable();
            // Every restriction row of the article is loaded and tested in turn; the first one
            // that applies ends the loop.
            dtRes = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT * FROM tblArtRestringe WHERE (COD1_ART='" + EscaparSql(CodigoDeArticulo) + "');");
            if (dtRes.Rows.Count != 0)
            {
                for (int i = 0; i < dtRes.Rows.Count; i++)
                {
                    // Reset on each row because the overnight case below can move it back one day.
                    dtHoy = DateTime.Today.Date;
                    sHI = dtRes.Rows[i]["HORA_INI"].ToString();
                    sHF = dtRes.Rows[i]["HORA_FIN"].ToString();
                    // The hour text is cut at its first '.', so a value such as 08:30:00.0000000
                    // becomes 08:30:00; a time-only string then parses to today's date at that
                    // time.
                    if (sHI.IndexOf('.') > -1)
                        sHI = sHI.Substring(0, sHI.IndexOf('.'));
                    if (sHF.IndexOf('.') > -1)
                        sHF = sHF.Substring(0, sHF.IndexOf('.'));
                    dtIni = Convert.ToDateTime(sHI);
                    dtFin = Convert.ToDateTime(sHF);
                    // A start later than the end means the window crosses midnight, for example
                    // 20:30 to 08:30, and it is split into one half before the test below.
                    if (dtIni > dtFin)
                    {
                        //Revisar que la hora del sistema sea mayor que hora inicial y menor que hora final
                        //Se precisa que es un intervalo abarcando dos días, por ejemplo 20:30:00 - 8:30:00.    
                        if (Convert.ToDateTime(System.DateTime.Now.ToShortTimeString()) < dtFin)
                        {
                            dtHoy = System.DateTime.Today.AddDays(-1);
                            dtIni = Convert.ToDateTime("00:00:00");
                        }
                        else
                        {
                            dtFin = Convert.ToDateTime("23:59:59");
                        }
                    }
                    // ACT_FEC equal to "0" disables the date range; otherwise FEC_INI must be on
                    // or before dtHoy and FEC_FIN on or after it, where dtHoy is yesterday during
                    // the early-morning half of an overnight window.
                    if (dtRes.Rows[i]["ACT_FEC"].ToString() == "0" || (dtRes.Rows[i]["ACT_FEC"].ToString() != "0" && Convert.ToDateTime(dtRes.Rows[i]["FEC_INI"].ToString()) <= dtHoy && Convert.ToDateTime(dtRes.Rows[i]["FEC_FIN"].ToString()) >= dtHoy))
                    {
                        // Both ends are inclusive, and this comparison uses the full current time,
                        // seconds included.
                        if (dtIni <= System.DateTime.Now.ToLocalTime() && dtFin >= System.DateTime.Now.ToLocalTime())
                        {
                            //Revisar el día del registro:                            
                            if (AplicaAlDia(Convert.ToByte(dtRes.Rows[i]["ACT_LUN"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_MAR"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_MIE"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_JUE"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_VIE"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_SAB"].ToString()), Convert.ToByte(dtRes.Rows[i]["ACT_DOM"].ToString()), dtHoy))
                            {
                                bRetorno = true;
                                break;
                            }
                        }
                    }
                } //For
            } //Datarow
            dtRes.Clear();
            dtRes.Dispose();
            // The message is set only when the sale is restricted; otherwise it is left untouched.
            if (bRetorno)
                sMensajeDevuelto = "Restringida la venta del artículo";
            return bRetorno;
        }

        //Venta
        public bool AplicaAlDia(byte DiaLunes, byte DiaMartes, byte DiaMiercoles, byte DiaJueves, byte DiaViernes, byte DiaSabado, byte DiaDomingo, DateTime FechaValidar)
        {
            // Any non-zero flag counts as active; only the weekday of FechaValidar matters and its
            // time of day is ignored.
            bool bRetorno = false;
            switch (FechaValidar.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    if (DiaLunes != 0) bRetorno = true; break;
                case DayOfWeek.Tuesday:
                    if (DiaMartes != 0) bRetorno = true; break;
                case DayOfWeek.Wednesday:
                    if (DiaMiercoles != 0) bRetorno = true; break;
                case DayOfWeek.Thursday:
                    if (DiaJueves != 0) bRetorno = true; break;
                case DayOfWeek.Friday:
                    if (DiaViernes != 0) bRetorno = true; break;
                case DayOfWeek.Saturday:
                    if (DiaSabado != 0) bRetorno = true; break;
                case DayOfWeek.Sunday:
                    if (DiaDomingo != 0) bRetorno = true; break;
            }
            return bRetorno;
        }

        //Venta
        public bool ArticuloEsSegmentoDe(string CadenaDeConexion, string CodigoDeArticulo, string CodigoDelSegmentable)
        {
            // Both codes are resolved to principal codes before comparing, so either one may be
            // given as an extra code.
            bool bRetorno = false;
            sCodigoArticulo = CodigoDeArticulo;
            sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            CodigoDelSegmentable = CodigoPrincipalArticulo(CadenaDeConexion, CodigoDelSegmentable);
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            DataTable dtSegmentables = new DataTable();
            // Rows whose COD_SEG is the article list the segmentables it belongs to; the answer is
            // true as soon as one COD_ART equals the resolved segmentable code exactly. No message
            // is written.
            dtSegmentables = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD_ART FROM tblSegmentables WHERE COD_SEG='" + EscaparSql(sCodigoPpalArticulo) + "';");
            if (dtSegmentables.Rows.Count != 0)
            {
                for (int i = 0; i < dtSegmentables.Rows.Count; i++)
                {
                    if (dtSegmentables.Rows[i]["COD_ART"].ToString() == CodigoDelSegmentable)
                    {
                        bRetorno = true;
                        break;
                    } //if
                } //for
            } //Data
            dtSegmentables.Dispose();
            return bRetorno;
        }

        //Venta
        public string SegmentableDelArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // Returns the segmentable of the article, or empty text when the article is not listed
            // as a segment.
            string sRetorno = "";
            sCodigoArticulo = CodigoDeArticulo;
            sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_ART FROM tblSegmentables WHERE COD_SEG='" + EscaparSql(sCodigoPpalArticulo) + "';");
            // The message quotes the code as typed and the segmentable as returned; nothing is
            // written when no segmentable is found.
            if (sRetorno.Length > 0)
                sMensajeDevuelto = "El artículo " + CodigoDeArticulo + " es segmento de " + sRetorno;
            return sRetorno;
        }

        //Catálogo de Artículos
        public bool ValidarCodigoParaSegmentable(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // bPruebaValidacion stays true only while the code is usable as a segmentable's own
            // principal code.
            bool bRetorno = false, bPruebaValidacion = true;
            sCodigoArticulo = CodigoDeArticulo;
            // A reserved code returns false at once, leaving the reserved-article message written
            // by ValidacionDeArticulo.
            if (ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsArticuloReservado))
            {
                return bRetorno;
            }
            else
            {
                sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, CodigoDeArticulo);
                // An extra code resolves to a different principal code and is refused, because a
                // segmentable must be created under a principal code.
                if (sCodigoArticulo != sCodigoPpalArticulo)
                    bPruebaValidacion = false;
                if (bPruebaValidacion)
                {
                    // A code that already belongs to a segmentable is accepted, so an existing
                    // segmentable can be saved again.
                    if (ValidacionDeArticulo(CadenaDeConexion, sCodigoPpalArticulo, PSValidacionDeArticulo.EsSegmentable))
                    {
                        bRetorno = true; //Ya era un segmentable
                    }
                    else
                    {
                        // A code not present in the catalogue is free for a new segmentable; an
                        // existing article of any other kind is refused with the assigned-code
                        // message.
                        if (!ValidacionDeArticulo(CadenaDeConexion, sCodigoPpalArticulo, PSValidacionDeArticulo.Existe))
                        {
                            bRetorno = true; //Código disponible.
                        }
                        else
                        {
                            sMensajeDevuelto = "El código ya está asignado a un artículo";
                        }
                    }
                }
                // The generic text replaces the message only for an extra code; other failures
                // keep their specific message.
                if (!bRetorno && !bPruebaValidacion)
                    sMensajeDevuelto = "Código no válido para segmentable";
                return bRetorno;
            }
        }

        public bool ValidarCodigoParaSegmento(string CadenaDeConexion, string CodigoParaSegmento, string CodigoDelSegmentable, string CodigoDeUnidadBase, int Impuesto1, int Impuesto2, bool DevolverMensajeEspecifico)
        {
            // The checks below form a chain: each one runs only while bPruebaValidacion is still
            // true, so the first failing step decides the result and, normally, the message.
            bool bRetorno = false, bPruebaValidacion = true;
            DataTable dtDatos = new DataTable();
            sCodigoArticulo = CodigoParaSegmento;
            // All later checks and queries use the principal code, while the messages quote the
            // code as typed.
            sCodigoArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            // A reserved code fails with an empty message, so with DevolverMensajeEspecifico true
            // the caller receives no text.
            if (ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsArticuloReservado))
            {
                bPruebaValidacion = false;
                sMensajeDevuelto = "";
            }
            if (bPruebaValidacion)
            {
                if (!ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.Existe))
                {
                    bPruebaValidacion = false;
                    sMensajeDevuelto = "Artículo no encontrado : " + CodigoParaSegmento;
                }
                else
                {
                    sMensajeDevuelto = "";
                }
            }

            if (bPruebaValidacion)
            {
                // The article must have a warehouse type row with COD_TIP 1.
                if (!ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsMercancia))
                {
                    bPruebaValidacion = false;
                    sMensajeDevuelto = "El artículo no pertenece a un almacén de mercancía";
                }
            }
            // Each of these tests must come out negative; on a hit, ValidacionDeArticulo has
            // already written its own text, such as the service or package message, which stays as
            // the reason.
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsTiempoAire);
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsServicio);
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsSegmentable);
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsPaquete);
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EstaEnPaquete);
            // Any row in the warehouse, cost or cost-layer tables makes the code unusable and
            // leaves the movements message.
            if (bPruebaValidacion)
                bPruebaValidacion = !ValidacionDeMovimientos(CadenaDeConexion, sCodigoArticulo, PSValidacionDeMovimientos.Hay_MovimientosDeAlmacen);
            // The connection is prepared here because the steps below query directly rather than
            // through the helpers.
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            if (bPruebaValidacion)
            {
                // An article that is already a segment passes only if every segmentable it belongs
                // to is CodigoDelSegmentable, compared as given without resolution; for example
                // rows naming A and B fail when the segmentable is A.
                if (ValidacionDeArticulo(CadenaDeConexion, sCodigoArticulo, PSValidacionDeArticulo.EsSegmento))
                {
                    // Clears the "El artículo es segmento" text that the EsSegmento hit just
                    // wrote.
                    sMensajeDevuelto = "";
                    dtDatos = new DataTable();
                    dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD_ART,COD_SEG FROM tblSegmentables WHERE COD_SEG='" + EscaparSql(sCodigoArticulo) + "';");
                    if (dtDatos.Rows.Count != 0)
                    {
                        for (int i = 0; i < dtDatos.Rows.Count; i++)
                        {
                            if (dtDatos.Rows[i]["COD_ART"].ToString() != CodigoDelSegmentable)
                            {
                                bPruebaValidacion = false;
                                sMensajeDevuelto = "El artículo es segmento de otro segmentable";
                                break;
                            }
                        }
                    } //Data
                    dtDatos.Clear();
                    dtDatos.Dispose();
                }
            }
            if (bPruebaValidacion)
            {
                string sUnidadBase = "";
                // The value returned for the unit row with EQV_UND=1 is compared as text with
                // CodigoDeUnidadBase; an empty result means no base unit is defined and fails with
                // its own message.
                sUnidadBase = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT * FROM tblUndCosPreArt WHERE COD1_ART='" + EscaparSql(sCodigoArticulo) + "' AND EQV_UND=1;");
                if (sUnidadBase.Length > 0)
                {
                    if (sUnidadBase != CodigoDeUnidadBase)
                    {
                        bPruebaValidacion = false;
                        sMensajeDevuelto = "La unidad base del segmento no corresponde a la de su segmentable";
                    }
                }
                else
                {
                    bPruebaValidacion = false;
                    sMensajeDevuelto = "Unidad base no definida para " + CodigoParaSegmento;
                }
            }
            if (bPruebaValidacion)
            {
                dtDatos = new DataTable();
                // COD_IMP and IMP2_ART must both equal the segmentable's taxes; when no catalogue
                // row comes back this step passes, and an empty column value makes Convert.ToInt32
                // throw.
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD_IMP,IMP2_ART FROM tblCatArticulos WHERE (COD1_ART='" + EscaparSql(sCodigoArticulo) + "');");
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt32(dtDatos.Rows[0]["COD_IMP"].ToString()) != Impuesto1 || Convert.ToInt32(dtDatos.Rows[0]["IMP2_ART"].ToString()) != Impuesto2)
                    {
                        bPruebaValidacion = false;
                        sMensajeDevuelto = "Los impuestos del segmento no corresponden a los de su segmentable";
                    }
                }
                dtDatos.Clear();
                dtDatos.Dispose();
            }
            // With DevolverMensajeEspecifico false, whatever specific text a failed step left is
            // replaced by one generic message quoting the typed code.
            if (!bPruebaValidacion && !DevolverMensajeEspecifico)
                sMensajeDevuelto = "Código no válido para segmento: " + CodigoParaSegmento;
            bRetorno = bPruebaValidacion;
            return bRetorno;
        }

        public bool ValidarArticuloParaVenta(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // True when any warehouse type row has COD_TIP 1 or greater than 3, or when the
            // article has no rows at all; rows {2,3} give false, {2,4} give true. The loop keeps
            // reading after a match, which does not change the result.
            bool bRetorno = false;
            sCodigoArticulo = CodigoDeArticulo;
            sCodigoArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            DataTable dtDatos = new DataTable();
            dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, "SELECT COD_TIP FROM tblArtTiposAlmacen WHERE COD1_ART= '" + EscaparSql(sCodigoArticulo) + "'");
            if (dtDatos.Rows.Count != 0)
            {
                for (int i = 0; i < dtDatos.Rows.Count; i++)
                {
                    if (Convert.ToInt32(dtDatos.Rows[i]["COD_TIP"].ToString()) == 1 || Convert.ToInt32(dtDatos.Rows[i]["COD_TIP"].ToString()) > 3)
                        bRetorno = true;
                } //for
            } //Data
            else
                bRetorno = true;
            dtDatos.Clear();
            dtDatos.Dispose();
            // The message is written only on refusal.
            if (!bRetorno)
                sMensajeDevuelto = "El Artículo no pertenece al almacén";
            return bRetorno;
        }


        #endregion

        #region Miembros Privados

        /// <summary>
        /// Doubles backslashes and single quotes so a value stays inside its quoted SQL literal,
        /// for example a'b\c becomes a''b\\c; null and empty are returned unchanged, and a null
        /// concatenated into the statement adds no text.
        /// </summary>
        private static string EscaparSql(string Valor)
        {
            if (string.IsNullOrEmpty(Valor))
                return Valor;
            return Valor.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Resolves any code to a principal code in two lookups: first the table of extra codes,
        /// then the catalogue.
        /// </summary>
        private string CodigoPrincipalArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            string sRetorno = "";
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            // An extra code yields its owning principal code, for example 7501 stored under ABC
            // gives ABC, which is returned without touching the catalogue.
            sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_ART FROM tblCodArticuloExtra WHERE CODART_EXTRA='" + EscaparSql(CodigoDeArticulo) + "';");
            if (sRetorno.Length == 0)
                sRetorno = CodigoDeArticulo;
            // The comparison ignores letter case, so an unknown code, or an extra code that points
            // to itself, falls through to the catalogue lookup.
            if (sRetorno.ToUpper() == CodigoDeArticulo.ToUpper())
            {
                // A catalogue hit returns the spelling stored in the catalogue; with no hit the
                // input is returned unchanged, so an unknown code such as ZZZ resolves to ZZZ.
                sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD1_ART FROM tblCatArticulos WHERE COD1_ART='" + EscaparSql(CodigoDeArticulo) + "';");
                if (sRetorno.Length == 0)
                    sRetorno = CodigoDeArticulo;
            }
            return sRetorno;
        }

        private PSTipoDeCodigo TipoDeCodigoDelArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // The catalogue is checked before the extra codes, so the second query runs only when
            // the code is not a principal code.
            PSTipoDeCodigo psRetorno = PSTipoDeCodigo.NoExiste;
            string sRetorno = "";
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD1_ART FROM tblCatArticulos WHERE COD1_ART='" + EscaparSql(CodigoDeArticulo) + "';");
            if (sRetorno.Length > 0)
                psRetorno = PSTipoDeCodigo.EsCodigoPrincipal;
            if (psRetorno == PSTipoDeCodigo.NoExiste)
            {
                sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_ART FROM tblCodArticuloExtra WHERE CODART_EXTRA='" + EscaparSql(CodigoDeArticulo) + "';");
                if (sRetorno.Length > 0)
                    psRetorno = PSTipoDeCodigo.EsCodigoAlterno;
            }
            return psRetorno;
        }

        private bool ValidacionDeArticulo(string CadenaDeConexion, string CodigoDeArticulo, PSValidacionDeArticulo OpcionDeValidacion)
        {
            // Shared worker for most article checks: it resolves the code, builds one counting
            // query for the selected option, and returns true when that count is above zero.
            bool bRetorno = false;
            sCodigoArticulo = CodigoDeArticulo;
            // The reserved test compares the code exactly as passed, so it does no lookup; every
            // other option works on the principal code.
            if (OpcionDeValidacion != PSValidacionDeArticulo.EsArticuloReservado)
                sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            else
                sCodigoPpalArticulo = CodigoDeArticulo;
            string sMsg = "";
            // The text is chosen before the query but written only when the result is true;
            // options without a case here, such as Existe, leave sMsg empty, so a hit on them
            // clears the message.
            switch (OpcionDeValidacion)
            {
                case PSValidacionDeArticulo.EsArticuloReservado: sMsg = "Artículo reservado"; break;
                case PSValidacionDeArticulo.EsServicio: sMsg = "El código pertenece a un servicio"; break;
                case PSValidacionDeArticulo.EsTiempoAire: sMsg = "El código pertenece a recarga electrónica de tiempo aire"; break;
                case PSValidacionDeArticulo.EsPaquete: sMsg = "El Artículo es paquete"; break;
                case PSValidacionDeArticulo.EstaEnPaquete: sMsg = "El Artículo pertenece a un paquete."; break;
                case PSValidacionDeArticulo.EsPaqueteDependiente: sMsg = "El artículo es un paquete dependiente. No puede ser inventariado"; break;
                case PSValidacionDeArticulo.EsRecetaBase: sMsg = "El código pertenece a una receta base"; break;
                case PSValidacionDeArticulo.EsRecetaModificable: sMsg = "El código pertenece a una receta modificable"; break;
                case PSValidacionDeArticulo.EsSegmento: sMsg = "El artículo es segmento"; break;
                case PSValidacionDeArticulo.EsSegmentable: sMsg = "El artículo es segmentable"; break;
                case PSValidacionDeArticulo.EsPaquetePromocion: sMsg = "El Artículo es paquete"; break;
                case PSValidacionDeArticulo.EstaEnPaquetePromo: sMsg = "El Artículo pertenece a un paquete"; break;
                case PSValidacionDeArticulo.EnAgrupaBloqueada: sMsg = "El artículo pertenece a una agrupación bloqueada"; break;
                case PSValidacionDeArticulo.EnAgrupaPermCambiaPrecio: sMsg = "El artículo pertenece a una agrupación bloqueada que permite cambio de precios"; break;
            }
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            string sSQL = "";
            // Escaped once and reused by every query built below.
            string sCodigoSQL = EscaparSql(sCodigoPpalArticulo);
            DataTable dtDatos = new DataTable();
            switch (OpcionDeValidacion)
            {
                case PSValidacionDeArticulo.Existe:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE COD1_ART='" + sCodigoSQL + "';";
                    break;
                case PSValidacionDeArticulo.EsArticuloReservado:
                    // Exact, case-sensitive comparison with four fixed codes; no query is built,
                    // so sSQL stays empty and the shared block below is skipped.
                    if (CodigoDeArticulo == "VTADIA" || CodigoDeArticulo == "DEPURADO" || CodigoDeArticulo == "PSECOMISION" ||
                        CodigoDeArticulo == "PS_CFDI33_GLOBAL_SAT")
                        bRetorno = true;
                    break;
                case PSValidacionDeArticulo.EstaCaducidadActiva:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (ART_CAD<>0);";
                    break;
                case PSValidacionDeArticulo.EsProducto:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIPO=1);";
                    break;
                case PSValidacionDeArticulo.EsServicio:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (ES_SERVICIO<>0);";
                    break;
                case PSValidacionDeArticulo.EsTiempoAire:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblMontosTA WHERE CLAVE_TA='" + sCodigoSQL + "';";
                    break;
                case PSValidacionDeArticulo.EsPaquete:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (ART_PAQ<>0);";
                    break;
                case PSValidacionDeArticulo.EstaEnPaquete:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblRenPaquetes WHERE COD1_ART='" + sCodigoSQL + "';";
                    break;
                case PSValidacionDeArticulo.EsPaqueteDependiente:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoSQL + "') AND (ES_DEPEND=1);";
                    break;
                case PSValidacionDeArticulo.EstaEnPaqueteDependiente:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes INNER JOIN tblRenPaquetes ON tblEncPaquetes.COD1_PAQ=tblRenPaquetes.COD1_PAQ WHERE (COD1_ART='" + sCodigoSQL + "') AND (ES_DEPEND=1);";
                    break;
                case PSValidacionDeArticulo.EsRecetaBase:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoSQL + "') AND (REC_BASE<>0);";
                    break;
                case PSValidacionDeArticulo.EsRecetaModificable:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoSQL + "') AND (REC_MODIF<>0);";
                    break;
                case PSValidacionDeArticulo.EsSegmento:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIPO=3);";
                    break;
                case PSValidacionDeArticulo.EsSegmentable:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIPO=2);";
                    break;
                case PSValidacionDeArticulo.VentaSoloUnidadBase:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (VTA_SOLOBASE=1);";
                    break;
                case PSValidacionDeArticulo.VentaPermitida:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoSQL + "') AND (VTA_SOLOBASE<>2);";
                    break;
                case PSValidacionDeArticulo.EsMercancia_y_Consignacion:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIP IN(1,4,5,6));";
                    break;
                case PSValidacionDeArticulo.EsMercancia:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIP = 1);";
                    break;
                // Needs a row with COD_TIP 1 and no row with COD_TIP above 1, so rows {1} give
                // true and {1,4} give false; it runs its own queries and empties sSQL so the
                // shared block does not run again.
                case PSValidacionDeArticulo.EsSoloMercancia:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIP = 1);";
                    dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                    if (dtDatos.Rows.Count != 0)
                    {
                        if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                            bRetorno = true;
                    } //Data
                    dtDatos.Clear();
                    if (bRetorno)
                    {
                        sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoSQL + "') AND (COD_TIP > 1);";
                        dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                        if (dtDatos.Rows.Count != 0)
                        {
                            if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                                bRetorno = false;
                        }//Data
                        dtDatos.Clear();
                    }
                    sSQL = "";
                    break;
                // Needs a grouping where both BLOQ_CAMBIO and BLOQ_PCIO are non-zero.
                case PSValidacionDeArticulo.EnAgrupaBloqueada:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR" +
                        " WHERE (COD1_ART='" + sCodigoSQL + "') AND ((BLOQ_CAMBIO<>0) AND (BLOQ_PCIO<>0));";
                    break;
                // True only when the article has a grouping with BLOQ_PCIO=0 and none with
                // BLOQ_PCIO non-zero; groupings {0,0} give true, {0,1} give false.
                case PSValidacionDeArticulo.EnAgrupaPermCambiaPrecio:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR" +
                        " WHERE (COD1_ART='" + sCodigoSQL + "') AND (BLOQ_PCIO=0);";
                    dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                    if (dtDatos.Rows.Count != 0)
                    {
                        if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                            bRetorno = true;
                    }
                    dtDatos.Clear();
                    if (bRetorno)
                    {
                        sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR" +
                            " WHERE (COD1_ART='" + sCodigoSQL + "') AND (BLOQ_PCIO<>0);";
                        dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                        if (dtDatos.Rows.Count != 0)
                        {
                            if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                                bRetorno = false;
                        }//Data
                    }
                    dtDatos.Clear();
                    sSQL = "";
                    break;
                // Starts true, so an article that belongs to no grouping counts as free; any
                // grouping with either flag non-zero makes it false.
                case PSValidacionDeArticulo.EnAgrupacionLibre:
                    bRetorno = true;
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR" +
                        " WHERE (COD1_ART='" + sCodigoSQL + "') AND ((BLOQ_CAMBIO<>0) OR (BLOQ_PCIO<>0));";
                    dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                    if (dtDatos.Rows.Count != 0)
                    {
                        if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                            bRetorno = false;
                    } //Data
                    dtDatos.Clear();
                    sSQL = "";
                    break;
                case PSValidacionDeArticulo.EsPaquetePromocion:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoSQL + "') AND (ES_DEPEND=2);";
                    break;
                case PSValidacionDeArticulo.EstaEnPaquetePromo:
                    sSQL = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes INNER JOIN tblRenPaquetes ON tblEncPaquetes.COD1_PAQ=tblRenPaquetes.COD1_PAQ WHERE (COD1_ART='" + sCodigoSQL + "') AND (ES_DEPEND=2);";
                    break;
            }
            // Shared evaluation for the single-query options: a first-row count above zero gives
            // true, and an empty table leaves false.
            if (sSQL.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQL);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["CAMPO_VAL"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            dtDatos.Dispose();
            // A false result leaves the message exactly as it was before the call.
            if (bRetorno)
                sMensajeDevuelto = sMsg;
            return bRetorno;
        }

        private bool ValidacionDeMovimientos(string CadenaDeConexion, string CodigoDeArticulo, PSValidacionDeMovimientos OpcionDeValidacion)
        {
            // Builds up to six counting queries for the principal code and runs them in a fixed
            // order (warehouse, costs, cost layers, sales, invoices, purchases), stopping at the
            // first positive count; empty query strings are skipped.
            bool bRetorno = false;
            // Every kind of movement reports this same text.
            string sMsg = "El Artículo tiene movimientos registrados";
            string sSQLAlmacen = "";
            string sSQLCostos = "";
            string sSQLCapas = "";
            string sSQLVentas = "";
            string sSQLFacturas = "";
            string sSQLCompras = "";
            sCodigoArticulo = CodigoDeArticulo;
            sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, sCodigoArticulo);
            string sCodigoSQL = EscaparSql(sCodigoPpalArticulo);
            switch (OpcionDeValidacion)
            {
                case PSValidacionDeMovimientos.Hay_Movimientos:
                    sSQLAlmacen = "SELECT COUNT(*) AS REGISTROS FROM tblRenAlmacen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCostos = "SELECT COUNT(*) AS REGISTROS FROM tblCostos WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCapas = "SELECT COUNT(*) AS REGISTROS FROM tblAdicionalCapas WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLVentas = "SELECT COUNT(*) AS REGISTROS FROM tblRenVentas WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLFacturas = "SELECT COUNT(*) AS REGISTROS FROM tblFacturasRen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCompras = "SELECT COUNT(*) AS REGISTROS FROM tblComprasRen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_MovimientosDeAlmacen:
                    sSQLAlmacen = "SELECT COUNT(*) AS REGISTROS FROM tblRenAlmacen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCostos = "SELECT COUNT(*) AS REGISTROS FROM tblCostos WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCapas = "SELECT COUNT(*) AS REGISTROS FROM tblAdicionalCapas WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_CapasDeCostos:
                    sSQLCostos = "SELECT COUNT(*) AS REGISTROS FROM tblCostos WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLCapas = "SELECT COUNT(*) AS REGISTROS FROM tblAdicionalCapas WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_EntradasDeAlmacen:
                    // Entries and exits join each warehouse line to its header by REF_MOV and keep
                    // only headers whose CON_GRL is EALM or SALM respectively.
                    sSQLAlmacen = "SELECT COUNT(*) AS REGISTROS" +
                     " FROM tblRenAlmacen INNER JOIN tblGralAlmacen ON tblRenAlmacen.REF_MOV=tblGralAlmacen.REF_MOV" +
                     " AND CON_GRL='EALM' WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_SalidasDeAlmacen:
                    sSQLAlmacen = "SELECT COUNT(*) AS REGISTROS" +
                     " FROM tblRenAlmacen INNER JOIN tblGralAlmacen ON tblRenAlmacen.REF_MOV=tblGralAlmacen.REF_MOV" +
                     " AND CON_GRL='SALM' WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_Ventas:
                    sSQLVentas = "SELECT COUNT(*) AS REGISTROS FROM tblRenVentas WHERE (COD1_ART='" + sCodigoSQL + "');";
                    sSQLFacturas = "SELECT COUNT(*) AS REGISTROS FROM tblFacturasRen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
                case PSValidacionDeMovimientos.Hay_Compras:
                    sSQLCompras = "SELECT COUNT(*) AS REGISTROS FROM tblComprasRen WHERE (COD1_ART='" + sCodigoSQL + "');";
                    break;
            }
            // The connection is prepared after the queries are built and before any of them runs.
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            DataTable dtDatos = new DataTable();
            if (sSQLAlmacen.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLAlmacen);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            // Each later query runs only while no earlier one found records, so the first table
            // with records ends the search.
            if (!bRetorno && sSQLCostos.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLCostos);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            if (!bRetorno && sSQLCapas.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLCapas);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            if (!bRetorno && sSQLVentas.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLVentas);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            if (!bRetorno && sSQLFacturas.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLFacturas);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            if (!bRetorno && sSQLCompras.Length > 0)
            {
                dtDatos = PS_Conexiones.Conexiones.DevuelveDataTable(CadenaDeConexion, sSQLCompras);
                if (dtDatos.Rows.Count != 0)
                {
                    if (Convert.ToInt64(dtDatos.Rows[0]["REGISTROS"].ToString()) > 0)
                        bRetorno = true;
                } //Data
                dtDatos.Clear();
            }
            dtDatos.Dispose();
            // The message is written only when movements were found.
            if (bRetorno)
                sMensajeDevuelto = sMsg;
            return bRetorno;
        }

        private string UnidadBaseDelArticulo(string CadenaDeConexion, string CodigoDeArticulo)
        {
            // Three attempts in turn, each tried only when the previous one came back empty: the
            // code as a barcode in the unit table, the code as an article with EQV_UND=1, then the
            // resolved principal code with EQV_UND=1.
            string sRetorno = "";
            PS_Conexiones.Conexiones.Conexion(CadenaDeConexion);
            // A barcode match returns the unit of the row carrying that barcode, ordered by
            // EQV_UND, so it need not be the base unit.
            sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_UND FROM tblUndCosPreArt WHERE (COD_BARRAS='" + EscaparSql(CodigoDeArticulo) + "') ORDER BY EQV_UND;");
            if (sRetorno.Length == 0)
            {
                sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + EscaparSql(CodigoDeArticulo) + "') AND (EQV_UND=1);");
                if (sRetorno.Length == 0)
                {
                    // Only this last fallback resolves the principal code and updates the shared
                    // field.
                    sCodigoPpalArticulo = CodigoPrincipalArticulo(CadenaDeConexion, CodigoDeArticulo);
                    sRetorno = PS_Conexiones.Conexiones.DevuelveValorConSentencia(CadenaDeConexion, "SELECT COD_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + EscaparSql(sCodigoPpalArticulo) + "') AND (EQV_UND=1);");
                } //Unidad de código extra
            } //Empty
            // Empty text after all three attempts sets the message; a found unit leaves the
            // message unchanged.
            if (sRetorno.Length == 0)
                sMensajeDevuelto = "Unidad base no definida";
            return sRetorno;
        }

        #endregion
    }
}
