/*
 * Records stock transfers in tblGralAlmacen headers, tblRenAlmacen rows and tblCostos cost layers.
 * Generatraspaso is the entry point. For concept SALM it stores a TALM header, lowers stock for
 * each expanded merchandise line and draws the quantity from the oldest entry layers, writing rows
 * from the layers drawn plus a pending exit layer for any shortfall. Otherwise it stores an RMER
 * header and inserts the given rows; for EALM it also adds stock, creates entry layers, recomputes
 * average cost and settles pending exits. GrabarGeneralAlmacen, GeneraFolio and RegresaFolioGrl
 * read and advance folio counters, and REF_MOV and COS_TOT carry results back.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using BrireTro;
using MySql.Data.MySqlClient;
using System.Data.Odbc;
using System.Net.Mail;



public class clsTraspasos
{

    // Validacion y desgloce de ARTICULOS
    private enum PSValidacionDeArticulo
    {
        /// <summary>
        /// Each value selects one check in ValidacionDeArticulo. Most checks count matching rows
        /// for the article's principal code and return true when the count is not zero. The numbers
        /// are only passed between methods of this class and are not stored by the code shown.
        /// Ninguno has no case in that switch, so it yields false.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Ninguno = 0, //Ninguno
        [System.Runtime.Serialization.EnumMember]
        Existe = 1,
        /// <summary>
        /// ValidarArticulo returns false for this option without checking anything. Only a direct
        /// call to ValidacionDeArticulo compares the raw code, not its principal code, against a
        /// fixed list of reserved codes.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsArticuloReservado = 2,
        [System.Runtime.Serialization.EnumMember]
        EstaCaducidadActiva = 3, //ART_CAD
        /// <summary>
        /// Counts the article in tblCatArticulos with COD_TIPO equal to 1; segmentable and segment
        /// articles use 2 and 3 of the same column.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsProducto = 4, //COD_TIPO
        /// <summary>
        /// True when ES_SERVICIO is non-zero. Generatraspaso reads the same column directly to
        /// decide whether a line moves stock and cost layers at all.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsServicio = 5, //ES_SERVICIO
        /// <summary>
        /// Counts rows of tblMontosTA whose CLAVE_TA equals the principal code, so this check does
        /// not look at tblCatArticulos.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsTiempoAire = 6,
        /// <summary>
        /// True when ART_PAQ in tblCatArticulos is non-zero; DesglosePromocion uses the same column
        /// to tell nested packages from leaf articles.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsPaquete = 7, //ART_PAQ
        /// <summary>
        /// True when the principal code appears as a component row in tblRenPaquetes under any
        /// package, whatever that package's ES_DEPEND value.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EstaEnPaquete = 8,
        /// <summary>
        /// Packages in tblEncPaquetes with ES_DEPEND 1. RenglonesDelTraspaso replaces such lines
        /// with one line per component before the transfer loop runs.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsPaqueteDependiente = 9, //ES_DEPEND
        /// <summary>
        /// Joins tblEncPaquetes with tblRenPaquetes and is true when the article is a component of
        /// at least one package whose ES_DEPEND is 1.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EstaEnPaqueteDependiente = 10,
        /// <summary>
        /// Both recipe checks look up the principal code as a package code in tblEncPaquetes and
        /// test REC_BASE or REC_MODIF for a non-zero value.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsRecetaBase = 11, //REC_BASE
        [System.Runtime.Serialization.EnumMember]
        EsRecetaModificable = 12, //REC_MODIF
        [System.Runtime.Serialization.EnumMember]
        EsSegmento = 13, // COD_TIPO = 3
        [System.Runtime.Serialization.EnumMember]
        EsSegmentable = 14, // COD_TIPO = 2
        /// <summary>
        /// True when VTA_SOLOBASE is exactly 1.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        VentaSoloUnidadBase = 15, //VTA_SOLOBASE
        /// <summary>
        /// Shares the VTA_SOLOBASE column with the value above and is true when the column is
        /// anything other than 2. An article holding 1 therefore passes both checks.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        VentaPermitida = 16, //VTA_SOLOBASE
        /// <summary>
        /// Counts tblArtTiposAlmacen rows for the article whose COD_TIP is 1, 4, 5 or 6; one match
        /// is enough.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsMercancia_y_Consignacion = 17,
        [System.Runtime.Serialization.EnumMember]
        EsMercancia = 18,
        /// <summary>
        /// Needs two counts: a row with COD_TIP 1 must exist and no row with COD_TIP above 1 may
        /// exist. An article with types 1 and 4 is true for EsMercancia and
        /// EsMercancia_y_Consignacion but false here.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsSoloMercancia = 19,
        /// <summary>
        /// True only when some grouping of the article has both BLOQ_CAMBIO and BLOQ_PCIO non-zero.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EnAgrupaBloqueada = 20,
        /// <summary>
        /// True when the article belongs to at least one grouping with BLOQ_PCIO equal to 0 and to
        /// none with BLOQ_PCIO non-zero.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EnAgrupaPermCambiaPrecio = 21,
        /// <summary>
        /// Starts as true and turns false if any grouping of the article has BLOQ_CAMBIO or
        /// BLOQ_PCIO non-zero. An article with no grouping therefore counts as free.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EnAgrupacionLibre = 22,
        /// <summary>
        /// Packages in tblEncPaquetes with ES_DEPEND 2. Generatraspaso sends such lines to
        /// MovPaquetesPromocion, which breaks them into leaf components.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EsPaquetePromocion = 23,
        /// <summary>
        /// Mirror of the dependent-package membership check, for packages whose ES_DEPEND is 2.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        EstaEnPaquetePromo = 24

    }

    // DESGLOSE DE CAPAS - SALIDAS
    bool bMostrarMensajes;
    /// <summary>
    /// Holds the VentanaGrande argument of the last ValidarArticulo call that did not ask for
    /// EsArticuloReservado; bMostrarMensajes is set in the same call.
    /// </summary>
    bool bMensajeGrande;
    int iCodigoTipoArticulo;
    /// <summary>
    /// Overwritten by ValidarArticulo with the code it was given and by SegmentableDelArticulo with
    /// the resolved principal code, so it reflects only the most recent of those calls.
    /// </summary>
    string sCodigoArticulo;
    /// <summary>
    /// Set by ValidacionDeArticulo to the principal code from CodigoPrincipalArticulo. Every query
    /// in that method filters on this field rather than on the code passed in.
    /// </summary>
    string sCodigoPpalArticulo;

    /// <summary>
    /// GrabarGeneralAlmacen stores the integer value in COD_STS of the header. Both header writes
    /// in Generatraspaso pass APLICADO, which is 1.
    /// </summary>
    private enum EstatusMovimientoAlmacen
    {
        [System.Runtime.Serialization.EnumMember]
        APLICADO = 1,
        [System.Runtime.Serialization.EnumMember]
        NOAPLICADO = 2,
        [System.Runtime.Serialization.EnumMember]
        CANCELADO = 3,
        [System.Runtime.Serialization.EnumMember]
        INV_SINAJUSTES = 4,
        [System.Runtime.Serialization.EnumMember]
        INV_ACUMULADO = 5,
    }

    /// <summary>
    /// No state is prepared here. Each method opens its own clsBaseDatos, and the fields start with
    /// the defaults given in their declarations.
    /// </summary>
    public clsTraspasos()
    {

    }


    /// <summary>
    /// Cleared at the start of Generatraspaso. GeneraFolio and RegresaFolioGrl take a ref parameter
    /// with the same name, so the messages they build go to their callers' variables, not to this
    /// field.
    /// </summary>
    string mensaje = "";
    /// <summary>
    /// Set by GrabarGeneralAlmacen to the reference of the header it inserted. It is emptied at the
    /// start of that method, so it stays empty when no free folio is found. Generatraspaso reads it
    /// back for detail rows, cost layers and the final totals, and callers can read it after the
    /// call.
    /// </summary>
    internal string REF_MOV = "";
    /// <summary>
    /// Filled at the end of the SALM path with the text returned for the sum of COS_UNI * CAN_REN
    /// over the movement's detail rows. The same text is spliced into the header update, so it has
    /// to be a numeric literal.
    /// </summary>
    internal string COS_TOT = "";
    /// <summary>
    /// Base unit (EQV_UND = 1) of the article last processed by SalidaPromedioCapasTraspaso,
    /// written into COD_UND of each layer row it adds. If the article has no base-unit row, the
    /// previous article's value is kept.
    /// </summary>
    private string sCodUndBase = "";

    /// <summary>
    /// Stores one warehouse movement described by m. An m.COD_CON of SALM takes the transfer-out
    /// path. Any other value takes the return path with an RMER header, whose rows change stock and
    /// cost only when COD_CON is EALM. Each header write is followed by an advance of the general
    /// folio for its concept, so the next movement gets a new number.
    /// </summary>
    public void Generatraspaso(Movimientos m)
    {

        mensaje = "";

        clsBaseDatos d = new clsBaseDatos();
        string sSentencia = "";
        Decimal dCostoTotal = 0;
        Decimal dCantVenta = 0;
        string sFol_Gen = "";
        string sReferenciaMov = "";
        string sMensajeFolio = "";
        // Fixed user code written as COD_USU on the header and on every detail row, and used as
        // COD_VEN and COD_USU in the vendor lookups below.
        string sVendedor = "PISO";
        string sFolTraspaso = "";
        string sFolioPrincipal = "";
        string sMensajeRegreso = "";
        string sFechaHoy = "";
        string sHoraHoy = "";
        string sFechaRegistro = "";
        string numped = "";


        // Fecha Hoy
        sFechaHoy = (DateTime.Now.ToString("yyyyMMdd"));
        // GrabarGeneralAlmacen splices FEC_MOV and HORA_MOV without quotes, so both values are
        // wrapped in single quotes when passed. sFechaRegistro is passed bare and lands as the
        // eight digits yyyyMMdd.
        sHoraHoy = (DateTime.Now.ToString("HH:mm:ss"));
        //--------------------
        bool bMovGeneradoConExito = false;

        sFechaRegistro = (DateTime.Now.ToString("yyyyMMdd"));
        // The order number from m is stored in REF_ADI of the header on both paths.
        numped = m.FOL_PEDIDO;

        // On SALM the stock leaves m.COD_ALM. RegresaFolioGrl is first called without
        // incrementing, so sFol_Gen is the general folio currently stored for SALM. It normally
        // matches the FOL_GRL written into the header, because GrabarGeneralAlmacen re-reads the
        // same value on its first attempts, and it is written into every detail row.
        if (m.COD_CON == "SALM")
        {

            //Movimiento de Traspaso SALM
            DataTable rstTmp1 = new DataTable();
            //Movimiento Almacen
            sFol_Gen = RegresaFolioGrl(false, "SALM", ref sMensajeFolio);
            // The header starts with NUM_REN equal to the number of captured lines and with
            // SUM_CAN and COS_TOT at zero. All three are replaced once the rows exist, because
            // package expansion and layer splits can produce more rows than lines. sReferenciaMov
            // is empty, so GrabarGeneralAlmacen generates a TALM reference and publishes it
            // through REF_MOV.
            bMovGeneradoConExito = GrabarGeneralAlmacen(false, sReferenciaMov, ("'" + sFechaHoy + "'"), ("'" + sHoraHoy + "'"), m.COD_ALM, m.ALM_REF, "TALM", "SALM", 1, 1, m.renglones.Count, 0, 0, EstatusMovimientoAlmacen.APLICADO, sFol_Gen,
                            "TALM", sFechaRegistro, numped, "", sVendedor, m.SUC_REF, ref sFolTraspaso, ref sFolioPrincipal, ref sMensajeRegreso);

            // Advances the SALM counter in tblTipoConcepto only after the header holds the current
            // value, so the next movement receives the following number. The returned folio is not
            // needed here.
            RegresaFolioGrl(true, "SALM", ref sMensajeFolio);
            //Renglon de entrada si grabo movimiento principal
            if (bMovGeneradoConExito)
            {
                // RenglonesDelTraspaso replaces each dependent-package line with one line per
                // component, and ToList runs every package lookup before the first line is
                // processed. Values declared before the loop, such as dCantVenta, dCostoTotal and
                // sReferenciaMov, carry from one line to the next. Everything declared inside
                // starts fresh for each line.
                foreach (DetalleAlmacen g in m.renglones.SelectMany(RenglonesDelTraspaso).ToList())
                {
                    DataTable rstTemp = new DataTable();

                    // Because this is true, the stock-exit code below takes the branch that clears
                    // rstTemporal10 before drawing layers. Later it takes the branch that
                    // registers pedimentos without checking tblRenVentas first.
                    bool bSegunda_Vuelta = true;
                    // Ends as 1 when PV_LOTCAD is "1" and as 3 otherwise, and is passed on to
                    // MovPaquetesPromocion.
                    byte iAplicaLote = 3;
                    long iNumeroDeMovGral = 0;
                    int iCodMonPrecioLin = 0;
                    int iNumPartidaGrid = 0;
                    int iNumPartidaLote = 0;
                    int iCodImpuesto = 0;
                    int iCodImpuesto2 = 0;
                    // Sequence number used as NUM_MOV in tblPedimentosVtas, and as the row number
                    // MovPaquetesPromocion uses to look those rows up. Because it is declared
                    // inside the loop, it restarts at 0 for each captured line.
                    int numreng = 0;
                    decimal det_des = 0;
                    decimal det_desimp = 0;
                    decimal cNetoLinea = 0;
                    decimal cCosVen = 0;
                    decimal cTipoDeCambioMov = 0;
                    decimal cCosPro = 0;
                    decimal cSal_Art = 0;
                    decimal costoSA = 0;
                    decimal cCosVenTemporal = 0;
                    decimal cSal_PEPS = 0;
                    decimal Imp_integrado = 0;
                    decimal cPrecioPieza = 0;
                    decimal cCantidadOtrasUnidades = 0;
                    decimal cCantidadBase = 0;
                    decimal cTotalCapasLote = 0;
                    string sCodigoUnidadBase = "";
                    bool bPeps = false;
                    bool bGrabarSalidaCapas = false;
                    //-----------PARAMETROS  PARA REVISAR SI ES COSTO REPOSICION  -----------          
                    bPeps = false;

                    // Queried again for every line. When PV_COSTOREP is exactly "1", COS_REP
                    // replaces COS_PRO both for the unit cost of the moved unit and for the
                    // base-unit cost charged to uncovered quantities. Any other value, including
                    // empty, keeps COS_PRO.
                    if (d.stringValor("SELECT PV_COSTOREP FROM tblParametrosGenerales;") == "1")
                    { bPeps = true; }
                    else
                    { bPeps = false; }

                    if (d.stringValor("SELECT PV_LOTCAD FROM tblParametrosGenerales;") == "1")
                    { iAplicaLote = 1; }
                    else
                    { iAplicaLote = 3; }


                    // Column layout for layer records; ValidarCapasEnArreglo searches its
                    // NUM_RENGLON column for the current row number.
                    DataTable recPEPS = new DataTable("Dato");

                    recPEPS.Columns.Add("REF_MOV");
                    recPEPS.Columns.Add("FEC_MOV", typeof(string));
                    recPEPS.Columns.Add("COD1_ART");
                    recPEPS.Columns.Add("CAN_ART", typeof(decimal));
                    recPEPS.Columns.Add("COS_UNI", typeof(decimal));
                    recPEPS.Columns.Add("SAL_ART", typeof(decimal));
                    recPEPS.Columns.Add("EXI_ART", typeof(decimal));
                    recPEPS.Columns.Add("TIP_MOV");
                    recPEPS.Columns.Add("TIP_CAM", typeof(decimal));
                    recPEPS.Columns.Add("COD_MON", typeof(int));
                    recPEPS.Columns.Add("COD_ALM");
                    recPEPS.Columns.Add("COD_UND");
                    recPEPS.Columns.Add("EQV_UND", typeof(decimal));
                    recPEPS.Columns.Add("NUM_LOT");
                    recPEPS.Columns.Add("FEC_CAD");
                    recPEPS.Columns.Add("NUM_RENGLON", typeof(int));
                    recPEPS.Columns.Add("NUM_MOV", typeof(Int64));
                    recPEPS.Columns.Add("NUM_PEDIM");
                    recPEPS.Columns.Add("FEC_PEDIM");
                    recPEPS.Columns.Add("CANT_USO", typeof(decimal));


                    // Filled by SalidaPromedioCapasTraspaso with one row per group of layers
                    // drawn. Rows are added there by position, so the column order here must stay
                    // exactly as listed, REF_MOV through REG_LEIDO. REG_LEIDO marks rows already
                    // written to tblRenAlmacen.
                    DataTable rstTemporal10 = new DataTable();
                    rstTemporal10.Columns.Add("REF_MOV");
                    rstTemporal10.Columns.Add("FEC_MOV");
                    rstTemporal10.Columns.Add("COD1_ART");
                    rstTemporal10.Columns.Add("CAN_ART", typeof(decimal));
                    rstTemporal10.Columns.Add("COS_UNI", typeof(decimal));
                    rstTemporal10.Columns.Add("SAL_ART", typeof(decimal));
                    rstTemporal10.Columns.Add("EXI_ART", typeof(decimal));
                    rstTemporal10.Columns.Add("TIP_MOV");
                    rstTemporal10.Columns.Add("TIP_CAM", typeof(decimal));
                    rstTemporal10.Columns.Add("COD_MON", typeof(int));
                    rstTemporal10.Columns.Add("COD_ALM");
                    rstTemporal10.Columns.Add("COD_UND");
                    rstTemporal10.Columns.Add("EQV_UND", typeof(decimal));
                    rstTemporal10.Columns.Add("NUM_LOT");
                    rstTemporal10.Columns.Add("FEC_CAD");
                    rstTemporal10.Columns.Add("NUM_PEDIM");
                    rstTemporal10.Columns.Add("FEC_PEDIM");
                    rstTemporal10.Columns.Add("REG_LEIDO", typeof(bool));

                    //Variables para movimiento Almacen
                    string sNumMovAlmacen = d.stringValor("SELECT NUM_MOV FROM tblGralAlmacen WHERE FOL_GRL='" + sFol_Gen + "';");
                    // NUM_MOV of the header just stored, found through its general folio. It stays
                    // 0 when the lookup text is empty, and it becomes NUM_MOV of every detail row
                    // written for this movement.
                    if (sNumMovAlmacen.Length > 0)
                        iNumeroDeMovGral = Convert.ToInt32(sNumMovAlmacen);
                    string sCod1Art = "";
                    string sCodigoUnidad = "";
                    decimal cCantidadArt = 0;
                    decimal cEquivalenciaPaquete = 0;
                    string[,] arrCapasPEPS = new string[1, 1];
                    Int64 iTotalCapasPEPS = 0;
                    decimal cSalidaArticulo = 0;
                    string fecha_pedimento_venta = "";
                    BrireTro.BrireTro objValidacionesCFDI = new BrireTro.BrireTro();
                    string pedimento_venta = "";
                    string num_pedimento_capa = "";
                    string sFechaActual = DateTime.Now.ToString("yyyyMMdd");
                    string sVendedorEnvio = "";
                    string cSsql = "";
                    string sNumLote = "";
                    string sFechaCaducidadLote = "";


                    //Obtengo cantidad capturada en etiqueta o Grid
                    Decimal CantEnUnidadCaptura;
                    string Cod1ArtEnCaptura;
                    // CAN_REN is text (RenglonesDelTraspaso builds it with ToString) and is
                    // converted with the current culture. A value that is not a number throws
                    // FormatException before anything is written for this line.
                    CantEnUnidadCaptura = Convert.ToDecimal(g.CAN_REN);
                    Cod1ArtEnCaptura = g.COD1_ART;

                    bool bGuardarDescripcion = false;
                    string sDesArt = d.stringValor("SELECT DES1_ART FROM tblCatArticulos WHERE COD1_ART = '" + g.COD1_ART + "';");
                    decimal cPrecio = Convert.ToDecimal(g.COS_UNI);
                    string sUnidadCaptura = g.COD_UND;

                    //Porcentajes de impuestos del articulo
                    string sCodImpuesto = d.stringValor("SELECT COD_IMP FROM tblCatArticulos WHERE COD1_ART = '" + g.COD1_ART + "';");
                    // Two tax lookups: COD_IMP gives the first rate and IMP2_ART the second.
                    // sCodImpuesto is reassigned to IMP2_ART before the GRAVA_IMP query, so
                    // iGravaImp describes the second tax. Convert.ToDecimal and Convert.ToByte
                    // throw if the returned text is not numeric.
                    decimal cPorcentajeImp = Convert.ToDecimal(d.stringValor("SELECT POR_IMP FROM tblImpuestos WHERE COD_IMP =" + sCodImpuesto));
                    sCodImpuesto = d.stringValor("SELECT IMP2_ART FROM tblCatArticulos WHERE COD1_ART = '" + g.COD1_ART + "';");
                    decimal cPorcentajeImp2 = Convert.ToDecimal(d.stringValor("SELECT POR_IMP FROM tblImpuestos WHERE COD_IMP =" + sCodImpuesto));
                    byte iGravaImp = Convert.ToByte(d.stringValor("SELECT GRAVA_IMP FROM tblImpuestos WHERE COD_IMP =" + sCodImpuesto));

                    // Stock, layers and detail rows for this line use the movement's warehouse
                    // m.COD_ALM. The destination written to ALM_REF and SUC_REF comes from the
                    // line itself.
                    string sAlmacenBaseMov = m.COD_ALM;
                    decimal cDescuento = 0;
                    decimal cprov = 0;
                    // Line amount in captured units; for example, COS_UNI 12.5 and CAN_REN 4 give
                    // 50.
                    decimal cImporteRenglon = Convert.ToDecimal(g.COS_UNI) * Convert.ToDecimal(g.CAN_REN);
                    cCosPro = 0;
                    cCantidadBase = 1;
                    cPrecioPieza = 0;
                    costoSA = 0;
                    // Defaults to treating the article as merchandise. It becomes false only when
                    // the catalog row read below has ES_SERVICIO other than "0".
                    bool opcValid_MercanciaSinServicios = true;

                    //Verificar que el artículo sea un Paquete de Promoción
                    bool bEsPaquetePromo = false;
                    // A promotion package is moved as one code here, and MovPaquetesPromocion
                    // resolves its components later. The checks below still run, and the final
                    // else assigns the same values again when the package is neither dependent nor
                    // a segment.
                    if (ValidarArticulo(Cod1ArtEnCaptura, PSValidacionDeArticulo.EsPaquetePromocion))
                    {
                        sCod1Art = Cod1ArtEnCaptura;
                        cEquivalenciaPaquete = 1;
                        cCantidadArt = CantEnUnidadCaptura;
                        sCodigoUnidad = sUnidadCaptura;
                        bEsPaquetePromo = true;
                    }

                    //SI ES PAQUETE DEPENDIENTE
                    if (ValidarArticulo(Cod1ArtEnCaptura, PSValidacionDeArticulo.EsPaqueteDependiente))
                    {
                        // For a dependent package, each component row overwrites the four
                        // variables, so the last component returned wins. Components A (2 per
                        // package) and B (3 per package) with 5 packages leave sCod1Art = B and
                        // cCantidadArt = 15, with the unit taken from tblRenPaquetes.
                        DataTable rstTemp2 = d.datatableBD("SELECT COD1_ART,CAN_ART,COD_UND FROM tblRenPaquetes WHERE COD1_PAQ='" + Cod1ArtEnCaptura + "';");
                        foreach (DataRow rw in rstTemp2.Rows)
                        {
                            sCod1Art = rw["COD1_ART"].ToString();
                            cEquivalenciaPaquete = Convert.ToDecimal(rw["CAN_ART"].ToString());
                            cCantidadArt = Convert.ToDecimal(rw["CAN_ART"].ToString()) * CantEnUnidadCaptura;
                            sCodigoUnidad = rw["COD_UND"].ToString();

                        }
                    }

                    else
                        //Verificando si es un segmento de venta
                        if (ValidarArticulo(Cod1ArtEnCaptura, PSValidacionDeArticulo.EsSegmento))
                    {
                        // A segment is moved as its segmentable article from tblSegmentables,
                        // which is empty when none is found. The captured quantity and unit are
                        // kept.
                        sCod1Art = SegmentableDelArticulo(Cod1ArtEnCaptura);

                        cEquivalenciaPaquete = 1;
                        cCantidadArt = CantEnUnidadCaptura;
                        sCodigoUnidad = sUnidadCaptura;

                    }
                    else
                    {
                        sCod1Art = Cod1ArtEnCaptura;
                        cEquivalenciaPaquete = 1;
                        cCantidadArt = CantEnUnidadCaptura;
                        sCodigoUnidad = sUnidadCaptura;
                    }

                    //Obteniendo CodMonePrecioLin e Imp_des de rstArticulos
                    rstTemp = d.datatableBD("SELECT COD_IMP,IMP2_ART,ES_SERVICIO,COD_MON,ART_CAD FROM tblCatArticulos WHERE COD1_ART='" + sCod1Art + "';");
                    // Reads the tax codes, currency and service flag of the resolved article. When
                    // no catalog row exists the defaults stay: merchandise, and currency 0, which
                    // becomes 1 before the exchange lookup.
                    if (rstTemp.Rows.Count > 0)
                    {
                        iCodImpuesto = Convert.ToInt32(rstTemp.Rows[0]["COD_IMP"].ToString());
                        iCodImpuesto2 = Convert.ToInt32(rstTemp.Rows[0]["IMP2_ART"].ToString());
                        iCodMonPrecioLin = Convert.ToInt32(rstTemp.Rows[0]["COD_MON"].ToString());
                        opcValid_MercanciaSinServicios = (rstTemp.Rows[0]["ES_SERVICIO"].ToString() == "0");

                    }
                    //COSTO PROMEDIO

                    cCosPro = 0;
                    cCantidadBase = 1;

                    // Unit cost and equivalence of the unit being moved. cCantidadBase is the
                    // number of base units per moved unit, so 3 units with EQV_UND 12 remove 36
                    // base units. Without a row the cost stays 0 and the equivalence stays 1.
                    rstTemp = d.datatableBD("SELECT COS_PRO,COS_REP,EQV_UND FROM tblUndCosPreArt WHERE COD1_ART='" + sCod1Art + "' AND COD_UND='" + sCodigoUnidad + "';");

                    if (rstTemp.Rows.Count > 0)
                    {
                        cCosPro = Convert.ToDecimal(rstTemp.Rows[0]["COS_PRO"].ToString());
                        if (bPeps)
                        {
                            cCosPro = Convert.ToDecimal(rstTemp.Rows[0]["COS_REP"].ToString());
                        }
                        cCantidadBase = Convert.ToDecimal(rstTemp.Rows[0]["EQV_UND"].ToString());

                    }


                    //Obteniendo tipo de cambio de la moneda
                    if (iCodMonPrecioLin == 0) iCodMonPrecioLin = 1;
                    // Exchange rate of the article's currency. It stays 0 when the currency has no
                    // row and is then forced to 1 further down, so the rate used is never zero.
                    rstTemp = d.datatableBD("SELECT TIP_CAM FROM tblMonedas WHERE COD_MON=" + iCodMonPrecioLin + ";");
                    if (rstTemp.Rows.Count > 0)
                    {
                        cTipoDeCambioMov = Convert.ToDecimal(rstTemp.Rows[0]["TIP_CAM"].ToString());
                    }

                    //Unidad base y costo del articulo capturado
                    rstTemp = d.datatableBD("SELECT COD_UND,COS_PRO,COS_REP FROM tblUndCosPreArt WHERE COD1_ART='" + Cod1ArtEnCaptura + "' AND EQV_UND=1;");

                    // Base-unit code and cost of the captured code (the row with EQV_UND = 1), not
                    // of the resolved article. costoSA is the cost per base unit charged to any
                    // quantity that existing entry layers do not cover. It stays 0 when there is
                    // no base-unit row.
                    if (rstTemp.Rows.Count > 0)
                    {
                        sCodigoUnidadBase = rstTemp.Rows[0]["COD_UND"].ToString();
                        costoSA = Convert.ToDecimal(rstTemp.Rows[0]["COS_PRO"].ToString());
                        if (bPeps)
                        {
                            costoSA = Convert.ToDecimal(rstTemp.Rows[0]["COS_REP"].ToString());
                        }
                    }



                    //Buscamos precio Venta
                    rstTemp = d.datatableBD("SELECT PRE_UND FROM tblUndCosPreArt WHERE COD1_ART='" + Cod1ArtEnCaptura + "' AND COD_UND='" + sUnidadCaptura + "';");
                    // Sale price per captured unit from PRE_UND; it stays 0 without a row.
                    if (rstTemp.Rows.Count > 0)
                    {
                        cPrecioPieza = Convert.ToDecimal(rstTemp.Rows[0]["PRE_UND"].ToString());
                    }

                    if (cTipoDeCambioMov == 0)
                        cTipoDeCambioMov = 1;


                    ValidarCapasEnArreglo(recPEPS, numreng);
                    //Actualizando fecha de ultima venta en tblcatarticulos
                    ActualizarFechaDeUltimaVenta(Cod1ArtEnCaptura, sFechaHoy);

                    //Si el articulo  no es igual al que se captura entonces actualizar fecha de ultima venta de este tambien
                    if (sCod1Art != Cod1ArtEnCaptura)
                        ActualizarFechaDeUltimaVenta(sCod1Art, sFechaHoy);

                    //Obteniendo referencia que se capturo
                    sReferenciaMov = REF_MOV;

                    // REF_MOV was set by GrabarGeneralAlmacen to the TALM reference. Promotion
                    // packages go to MovPaquetesPromocion, which writes a detail row and a cost
                    // layer for each component stocked in the warehouse and returns the summed
                    // component cost in cCosPro and cSal_Art. The layer-drawing code below is
                    // skipped for them.
                    if (bEsPaquetePromo)
                    {
                        // numreng is the row number under which MovPaquetesPromocion looks for
                        // pedimentos already registered in tblPedimentosVtas for this reference
                        // and component.
                        MovPaquetesPromocion(sReferenciaMov, sFol_Gen, sVendedor, sAlmacenBaseMov, iAplicaLote,
                                                sCod1Art, cCantidadArt, ref cCosPro, ref cSal_Art, ref sFechaHoy, numreng);

                        cCosVenTemporal = 0;

                    }
                    else
                        if (opcValid_MercanciaSinServicios)
                    {
                        //Actualizar existencia
                        ActualizarExistencia(-(cCantidadArt * cCantidadBase),
                                                        sCod1Art, sAlmacenBaseMov);

                        // For merchandise, stock was just lowered in tblCatArticulos and
                        // tblExiPorAlmacen by the quantity in base units. Services skip all of
                        // this and get no stock change, layer or detail row. The flag tested here
                        // picks how layers are drawn.
                        if (!bSegunda_Vuelta)
                        {

                            //Actualizando capas de costo
                            if (ValidarCapasConPedimento(sCod1Art, sAlmacenBaseMov))
                            {
                                SalidaPromedioCapasTraspaso(ref rstTemporal10, sAlmacenBaseMov, sReferenciaMov, cCantidadArt * cCantidadBase, sCod1Art);

                                cCantidadOtrasUnidades = 0;
                                cTotalCapasLote = 0;
                                cSal_PEPS = 0;

                                bGrabarSalidaCapas = false;
                                if (rstTemporal10.Rows.Count != 0)
                                {
                                    foreach (DataRow ren in rstTemporal10.Rows)
                                    {
                                        if (ren["COD1_ART"].ToString() == sCod1Art)
                                        {
                                            if (!(bool)ren["REG_LEIDO"])
                                            {
                                                cSalidaArticulo = (decimal)ren["CAN_ART"];
                                                cSal_PEPS = cSal_PEPS + cSalidaArticulo;
                                                dCantVenta = dCantVenta + cSalidaArticulo;
                                                dCostoTotal = dCostoTotal + ((decimal)ren["COS_UNI"] * (cSalidaArticulo * (decimal)ren["EQV_UND"]));
                                                cCosVenTemporal = ((decimal)ren["COS_UNI"]) * (decimal)(ren["TIP_CAM"]);
                                                iNumPartidaGrid++;

                                                GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cSalidaArticulo, ren["COD_UND"].ToString(), cCosPro * cTipoDeCambioMov, sVendedor, sFol_Gen, (decimal)ren["EQV_UND"], g.SUC_REF,
                                                                       (decimal)ren["TIP_CAM"], "", "18000101", ren["NUM_PEDIM"].ToString(), FechaCon(ren["FEC_PEDIM"].ToString()));
                                                cCantidadOtrasUnidades = cCantidadOtrasUnidades + (cSalidaArticulo * (decimal)ren["EQV_UND"]);
                                                cTotalCapasLote = cTotalCapasLote + (cCosVenTemporal * (cSalidaArticulo * (decimal)ren["EQV_UND"]));
                                                ren["REG_LEIDO"] = true;
                                                bGrabarSalidaCapas = true;
                                            }
                                        }
                                    }
                                }

                                if (!bGrabarSalidaCapas)
                                {
                                    iNumPartidaGrid++;
                                    GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cCantidadArt * cCantidadBase, sCodigoUnidadBase, cCosPro * cTipoDeCambioMov, sVendedor, sFol_Gen, 1, g.SUC_REF, cTipoDeCambioMov, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                    GrabarCapaDeCostos(sReferenciaMov, sFechaHoy, "SALM", sCod1Art, cCantidadArt * cCantidadBase, sCodigoUnidadBase, 1, 0, iCodMonPrecioLin, cTipoDeCambioMov, sAlmacenBaseMov, 0, cCantidadArt * cCantidadBase, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                    dCantVenta = dCantVenta + (cCantidadArt * cCantidadBase);
                                    cCosVenTemporal = 0;
                                }
                                else if (cSal_PEPS < cCantidadArt * cCantidadBase)
                                {
                                    iNumPartidaGrid++;
                                    dCantVenta = dCantVenta + (cCantidadArt * cCantidadBase - cSal_PEPS);
                                    GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cCantidadArt * cCantidadBase - cSal_PEPS, sCodigoUnidadBase, cCosPro * cTipoDeCambioMov, sVendedor, sFol_Gen, 1, g.SUC_REF, cTipoDeCambioMov, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                    GrabarCapaDeCostos(sReferenciaMov, sFechaHoy, "SALM", sCod1Art, cCantidadArt * cCantidadBase - cSal_PEPS, sCodigoUnidadBase, 1, costoSA, iCodMonPrecioLin, cTipoDeCambioMov, sAlmacenBaseMov, 0, cCantidadArt * cCantidadBase - cSal_PEPS, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                    cCantidadOtrasUnidades = cCantidadOtrasUnidades + (cCantidadArt * cCantidadBase - cSal_PEPS);
                                }
                            }
                            else
                            {
                                GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cCantidadArt, sCodigoUnidad, cCosPro * cTipoDeCambioMov, sVendedor, sFol_Gen, cCantidadBase, g.SUC_REF, cTipoDeCambioMov, "", "18000101", "", sFechaActual);
                                GrabarCapaDeCostos(sReferenciaMov, sFechaHoy, "SALM", sCod1Art, cCantidadArt * cCantidadBase, sCodigoUnidad, cCantidadBase, cCosPro, iCodMonPrecioLin, cTipoDeCambioMov, sAlmacenBaseMov, 0, cCantidadArt * cCantidadBase, "", "18000101", "", sFechaActual);
                                SalidaPromedioNET(sAlmacenBaseMov, sReferenciaMov, ref cCosVenTemporal, sCod1Art);
                            }
                        }
                        else
                        {
                            // Starts the layer list empty, so only the layers drawn for this line
                            // are turned into rows.
                            rstTemporal10.Rows.Clear();
                            // Draws cCantidadArt * cCantidadBase base units from the warehouse's
                            // EALM layers, oldest first. It updates those layers and appends the
                            // drawn quantities to rstTemporal10 with their cost per base unit and
                            // EQV_UND 1.
                            SalidaPromedioCapasTraspaso(ref rstTemporal10, sAlmacenBaseMov, sReferenciaMov, cCantidadArt * cCantidadBase, sCod1Art);

                            cCantidadOtrasUnidades = 0;
                            cTotalCapasLote = 0;
                            cSal_PEPS = 0;

                            bGrabarSalidaCapas = false;
                            // Each unread row for this article becomes one detail row at the
                            // layer's own cost per base unit and exchange rate. Example: 40 units
                            // drawn from layers of 25 at 2.00 and 30 at 2.50 give rows of 25 and
                            // 15, cSal_PEPS = 40 and dCostoTotal = 25*2 + 15*2.5 = 87.5.
                            if (rstTemporal10.Rows.Count != 0)
                            {
                                foreach (DataRow ren in rstTemporal10.Rows)
                                {
                                    if (ren["COD1_ART"].ToString() == sCod1Art)
                                    {
                                        if (!(bool)ren["REG_LEIDO"])
                                        {
                                            cSalidaArticulo = (decimal)ren["CAN_ART"];
                                            cSal_PEPS = cSal_PEPS + cSalidaArticulo;
                                            dCantVenta = dCantVenta + cSalidaArticulo;
                                            dCostoTotal = dCostoTotal + ((decimal)ren["COS_UNI"] * (cSalidaArticulo * (decimal)ren["EQV_UND"]));
                                            cCosVenTemporal = ((decimal)ren["COS_UNI"]) * (decimal)(ren["TIP_CAM"]);
                                            iNumPartidaGrid++;

                                            // FechaCon expects the stored date text to start with
                                            // dd/MM/yyyy. Text in any other layout, or shorter
                                            // than ten characters, throws before the row is
                                            // written.
                                            GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cSalidaArticulo, ren["COD_UND"].ToString(), (decimal)ren["COS_UNI"], sVendedor, sFol_Gen, (decimal)ren["EQV_UND"], g.SUC_REF,
                                                                   (decimal)ren["TIP_CAM"], ren["NUM_LOT"].ToString(), FechaCon(ren["FEC_CAD"].ToString()), ren["NUM_PEDIM"].ToString(), FechaCon(ren["FEC_PEDIM"].ToString()));
                                            cCantidadOtrasUnidades = cCantidadOtrasUnidades + (cSalidaArticulo * (decimal)ren["EQV_UND"]);
                                            cTotalCapasLote = cTotalCapasLote + (cCosVenTemporal * (cSalidaArticulo * (decimal)ren["EQV_UND"]));
                                            // Marking the row keeps it from being written again if
                                            // the table is scanned once more for the same article.
                                            ren["REG_LEIDO"] = true;
                                            bGrabarSalidaCapas = true;
                                        }
                                    }
                                }
                            }

                            // No layer covered any quantity. The whole amount is written in the
                            // base unit at costoSA times the exchange rate, and a SALM layer is
                            // created with EXI_ART equal to that amount. AplicarSalidasNET settles
                            // such pending SALM layers when stock later enters this warehouse.
                            if (!bGrabarSalidaCapas)
                            {

                                iNumPartidaGrid++;
                                GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cCantidadArt * cCantidadBase, sCodigoUnidadBase, costoSA * cTipoDeCambioMov, sVendedor, sFol_Gen, 1, g.SUC_REF, cTipoDeCambioMov, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                GrabarCapaDeCostos(sReferenciaMov, sFechaHoy, "SALM", sCod1Art, cCantidadArt * cCantidadBase, sCodigoUnidadBase, 1, costoSA, iCodMonPrecioLin, cTipoDeCambioMov, sAlmacenBaseMov, 0, cCantidadArt * cCantidadBase, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                dCantVenta = dCantVenta + (cCantidadArt * cCantidadBase);
                                cCosVenTemporal = 0;
                            }
                            else if (cSal_PEPS < cCantidadArt * cCantidadBase)
                            {
                                // Layers covered only part of the request: 40 requested with 25
                                // drawn leaves 15. The 15 get their own base-unit row and a
                                // pending SALM layer at costoSA, just as in the uncovered case,
                                // and dCantVenta grows by the remainder.
                                iNumPartidaGrid++;
                                dCantVenta = dCantVenta + (cCantidadArt * cCantidadBase - cSal_PEPS);
                                GrabarRenglonAlmacen(iNumeroDeMovGral, sReferenciaMov, sAlmacenBaseMov, g.ALM_REF, sCod1Art, cCantidadArt * cCantidadBase - cSal_PEPS, sCodigoUnidadBase, costoSA * cTipoDeCambioMov, sVendedor, sFol_Gen, 1, g.SUC_REF, cTipoDeCambioMov, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                GrabarCapaDeCostos(sReferenciaMov, sFechaHoy, "SALM", sCod1Art, cCantidadArt * cCantidadBase - cSal_PEPS, sCodigoUnidadBase, 1, costoSA, iCodMonPrecioLin, cTipoDeCambioMov, sAlmacenBaseMov, 0, cCantidadArt * cCantidadBase - cSal_PEPS, "", "18000101", "", DateTime.Now.ToString("yyyyMMdd"));
                                cCantidadOtrasUnidades = cCantidadOtrasUnidades + (cCantidadArt * cCantidadBase - cSal_PEPS);
                            }
                        }
                    }
                    else
                        cCosVenTemporal = 0;


                    rstTmp1 = d.datatableBD("SELECT COM_VEN FROM tblVendedores WHERE COD_VEN='" + sVendedor + "'");

                    if (rstTmp1.Rows.Count > 0)
                    {
                        //Promedio del Vendedor
                        Convert.ToDecimal(rstTmp1.Rows[0]["COM_VEN"].ToString());

                    }

                    //Para validar capas con pedimento
                    string num_pedimento_simple = "";
                    string pedimento_venta_eno = "";
                    cSal_PEPS = 0;
                    if (iTotalCapasPEPS > 0)
                    {
                        for (int iCapasLote = 0; iCapasLote < arrCapasPEPS.Length / 7; iCapasLote++)
                        {
                            if (arrCapasPEPS[iCapasLote, 3] == iNumPartidaLote.ToString())
                            {
                                cSalidaArticulo = Convert.ToDecimal(arrCapasPEPS[iCapasLote, 0]);
                                cSal_PEPS = cSal_PEPS + cSalidaArticulo;

                                pedimento_venta = arrCapasPEPS[iCapasLote, 4];
                                fecha_pedimento_venta = arrCapasPEPS[iCapasLote, 5];
                                cTotalCapasLote = Convert.ToDecimal(arrCapasPEPS[iCapasLote, 6]) * cSalidaArticulo;

                                det_des = Math.Round(cSalidaArticulo * (cPrecio - cImporteRenglon) * (cPorcentajeImp / 100), 4);
                                if ((iGravaImp == 0) || (cPorcentajeImp2 == 0))
                                {
                                    det_desimp = Math.Round(cSalidaArticulo * (cPrecio - cImporteRenglon) * (cPorcentajeImp2 / 100), 4);

                                }
                                else
                                {
                                    det_desimp = Math.Round(((cSalidaArticulo * (cPrecio - cImporteRenglon)) + det_des) * (cPorcentajeImp2 / 100), 4);
                                }


                                if ((cDescuento > 0) || (cprov > 0))
                                {
                                    cNetoLinea = cPrecioPieza * cSalidaArticulo;
                                    cCosVen = cPrecioPieza * cSalidaArticulo;
                                    if (cCosVen != 0)
                                    {
                                        cCosVen = 100 - (cPrecio * cSalidaArticulo * 100 / cCosVen);
                                    }
                                    else
                                    {
                                        cCosVen = 0;
                                    }
                                    if ((cDescuento == 0) || (cprov == 0))
                                    {
                                        cCosVen = cDescuento + cprov;
                                    }
                                }
                                else
                                {
                                    cNetoLinea = cPrecio * cSalidaArticulo;
                                    cCosVen = 0;
                                }
                                cNetoLinea = Math.Round(cNetoLinea, 2);



                                //Validamos si el campo es inetegra imp
                                if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto).Length > 0)
                                { Imp_integrado = Imp_integrado + Math.Round(det_des, 4); }

                                if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto2).Length > 0)
                                { Imp_integrado = Imp_integrado + Math.Round(det_desimp, 4); }

                                //ENCUENTRA AL VENDEDOR CUANDO EL TRASPASO ES UNICO POR VENDEDOR
                                sVendedorEnvio = d.stringValor("select COD_VEN from tblvendedores WHERE COD_USU = '" + sVendedor + "';");
                                if (sVendedorEnvio.Length == 0)
                                    sVendedorEnvio = "PISO";


                            }
                        }
                        if (bSegunda_Vuelta == true) { cTotalCapasLote = 0; }
                        else
                        { cTotalCapasLote = costoSA; }

                        if (cSal_PEPS < cCantidadArt * cCantidadBase)
                        {
                            CantEnUnidadCaptura = (cCantidadArt * cCantidadBase) - cSal_PEPS;
                            det_des = Math.Round(CantEnUnidadCaptura * (cPrecio - cImporteRenglon) * (cPorcentajeImp / 100), 4);
                            if ((iGravaImp == 0) || (cPorcentajeImp2 == 0))
                            {
                                det_desimp = Math.Round(CantEnUnidadCaptura * (cPrecio - cImporteRenglon) * (cPorcentajeImp2 / 100), 4);

                            }
                            else
                            {
                                det_desimp = Math.Round(((CantEnUnidadCaptura * (cPrecio - cImporteRenglon)) + det_des) * (cPorcentajeImp2 / 100), 4);
                            }

                            if ((cDescuento > 0) || (cprov > 0))
                            {
                                cNetoLinea = cPrecioPieza * CantEnUnidadCaptura;
                                cCosVen = cPrecioPieza * CantEnUnidadCaptura;
                                if (cCosVen != 0)
                                {
                                    cCosVen = 100 - (cPrecio * CantEnUnidadCaptura * 100 / cCosVen);
                                }
                                else
                                {
                                    cCosVen = 0;
                                }
                                if ((cDescuento == 0) || (cprov == 0))
                                {
                                    cCosVen = cDescuento + cprov;
                                }
                            }
                            else
                            {
                                cNetoLinea = cPrecio * CantEnUnidadCaptura;
                                cCosVen = 0;
                            }
                            cNetoLinea = Math.Round(cNetoLinea, 2);



                            //Validamos si el campo es inetegra imp
                            if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto).Length > 0)
                            { Imp_integrado = Imp_integrado + Math.Round(det_des, 4); }

                            if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto2).Length > 0)
                            { Imp_integrado = Imp_integrado + Math.Round(det_desimp, 4); }

                            //ENCUENTRA AL VENDEDOR CUANDO EL TRASPASO ES UNICO POR VENDEDOR
                            sVendedorEnvio = d.stringValor("select COD_VEN from tblvendedores WHERE COD_USU = '" + sVendedor + "';");
                            if (sVendedorEnvio.Length == 0)
                                sVendedorEnvio = "PISO";

                            if (bGuardarDescripcion)
                            {
                                d.ejecuta("INSERT INTO tblNVDescripciones (FOLIO_NV,COD_ART,NUM_MOV,DESC_ART,FOL_DEV,NUMMOV_DEV) VALUES ('" + sReferenciaMov + "','" + Cod1ArtEnCaptura + "'," + numreng + ",'" + sDesArt + "','',0);");
                            }

                            //Si el articulo tiene pedimento se genera registro en tabla de pedimentos
                            if (pedimento_venta.Length > 0)
                            {
                                if (pedimento_venta.Length > 0)
                                {
                                    objValidacionesCFDI.ValidaPedimentoCFDI(ref pedimento_venta_eno, pedimento_venta, ref num_pedimento_simple);
                                    num_pedimento_capa = pedimento_venta_eno;
                                }


                                d.ejecuta("INSERT INTO tblPedimentosVtas (FOLIO, TIPO, FECHA, ADUANA, COD1_ART, CANT, PEDIMENTO, NUM_MOV) VALUES ('" + sReferenciaMov + "','NVEN'," + fecha_pedimento_venta + ",'" + num_pedimento_capa + "','" + Cod1ArtEnCaptura + "'," + CantEnUnidadCaptura + ",'" + pedimento_venta + "'," + numreng + ");");
                            }

                            numreng++;

                        }
                    }
                    else
                    {
                        // With layer rows present, a tblPedimentosVtas row of type NVEN is written
                        // for every drawn layer that carries a pedimento, using that layer's
                        // number and date. numreng advances once per layer whether or not the
                        // layer has a pedimento.
                        if (rstTemporal10.Rows.Count > 0)
                        {
                            foreach (DataRow ren in rstTemporal10.Rows)
                            {
                                det_des = Math.Round(cSalidaArticulo * (cPrecio - cImporteRenglon) * (cPorcentajeImp / 100), 4);
                                if ((iGravaImp == 0) || (cPorcentajeImp2 == 0))
                                {
                                    det_desimp = Math.Round(cSalidaArticulo * (cPrecio - cImporteRenglon) * (cPorcentajeImp2 / 100), 4);

                                }
                                else
                                {
                                    det_desimp = Math.Round(((cSalidaArticulo * (cPrecio - cImporteRenglon)) + det_des) * (cPorcentajeImp2 / 100), 4);
                                }

                                if ((cDescuento > 0) || (cprov > 0))
                                {
                                    cNetoLinea = cPrecioPieza * cSalidaArticulo;
                                    cCosVen = cPrecioPieza * cSalidaArticulo;
                                    if (cCosVen != 0)
                                    {
                                        cCosVen = 100 - (cPrecio * cSalidaArticulo * 100 / cCosVen);
                                    }
                                    else
                                    {
                                        cCosVen = 0;
                                    }
                                    if ((cDescuento == 0) || (cprov == 0))
                                    {
                                        cCosVen = cDescuento + cprov;
                                    }
                                }
                                else
                                {
                                    cNetoLinea = cPrecio * cSalidaArticulo;
                                    cCosVen = 0;
                                }
                                cNetoLinea = Math.Round(cNetoLinea, 2);



                                //Validamos si el campo es inetegra imp
                                if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto).Length > 0)
                                { Imp_integrado = Imp_integrado + Math.Round(det_des, 4); }

                                if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto2).Length > 0)
                                { Imp_integrado = Imp_integrado + Math.Round(det_desimp, 4); }

                                //ENCUENTRA AL VENDEDOR CUANDO EL TRASPASO ES UNICO POR VENDEDOR
                                sVendedorEnvio = d.stringValor("select COD_VEN from tblvendedores WHERE COD_USU = '" + sVendedor + "';");
                                if (sVendedorEnvio.Length == 0)
                                    sVendedorEnvio = "PISO";

                                cSalidaArticulo = (decimal)ren["CAN_ART"];
                                cSal_PEPS = cSal_PEPS + cSalidaArticulo;

                                // Lot, expiry and pedimento come from the layer row. FechaCon
                                // turns the stored date text into yyyyMMdd, which the insert below
                                // splices unquoted.
                                sNumLote = ren["NUM_LOT"].ToString();
                                sFechaCaducidadLote = FechaCon(ren["FEC_CAD"].ToString());
                                pedimento_venta = ren["NUM_PEDIM"].ToString();
                                fecha_pedimento_venta = FechaCon(ren["FEC_PEDIM"].ToString());

                                cTotalCapasLote = (decimal)ren["COS_UNI"] * cSalidaArticulo;

                                //Si el articulo tiene pedimento se genera registro en tabla de pedimentos
                                if (bSegunda_Vuelta == true)
                                {
                                    if (pedimento_venta.Length > 0)
                                    {
                                        if (pedimento_venta.Length > 0)
                                        {
                                            // ValidaPedimentoCFDI fills pedimento_venta_eno from
                                            // the layer's pedimento. That value is stored as
                                            // ADUANA, while the pedimento as read goes to
                                            // PEDIMENTO.
                                            objValidacionesCFDI.ValidaPedimentoCFDI(ref pedimento_venta_eno, pedimento_venta, ref num_pedimento_simple);
                                            num_pedimento_capa = pedimento_venta_eno;
                                        }


                                        d.ejecuta("INSERT INTO tblPedimentosVtas (FOLIO, TIPO, FECHA, ADUANA, COD1_ART, CANT, PEDIMENTO, NUM_MOV) VALUES ('" + sReferenciaMov + "','NVEN'," + fecha_pedimento_venta + ",'" + num_pedimento_capa + "','" + Cod1ArtEnCaptura + "'," + cSalidaArticulo + ",'" + pedimento_venta + "'," + numreng + ");");
                                    }
                                    numreng++;
                                }
                                else
                                {
                                    cSsql = "SELECT COUNT(*) FROM tblRenVentas WHERE REF_DOC='" + sReferenciaMov + "' AND COD1_ART='" + Cod1ArtEnCaptura + "' AND COD_UND='" + sUnidadCaptura + "' AND PCIO_VEN=" + cPrecio + " AND COS_VEN=" + (cCosPro * cEquivalenciaPaquete) + " ;";

                                    if (d.stringValor(cSsql) == "0")
                                    {
                                        if (pedimento_venta.Length > 0)
                                        {
                                            if (pedimento_venta.Length > 0)
                                            {
                                                objValidacionesCFDI.ValidaPedimentoCFDI(ref pedimento_venta_eno, pedimento_venta, ref num_pedimento_simple);
                                                num_pedimento_capa = pedimento_venta_eno;
                                            }


                                            d.ejecuta("INSERT INTO tblPedimentosVtas (FOLIO, TIPO, FECHA, ADUANA, COD1_ART, CANT, PEDIMENTO, NUM_MOV) VALUES ('" + sReferenciaMov + "','NVEN'," + fecha_pedimento_venta + ",'" + num_pedimento_capa + "','" + Cod1ArtEnCaptura + "'," + cSalidaArticulo + ",'" + pedimento_venta + "'," + numreng + ");");
                                        }
                                        numreng++;
                                    }
                                    else
                                    {
                                        if (pedimento_venta.Length > 0)
                                        {
                                            if (pedimento_venta.Length > 0)
                                            {
                                                objValidacionesCFDI.ValidaPedimentoCFDI(ref pedimento_venta_eno, pedimento_venta, ref num_pedimento_simple);
                                                num_pedimento_capa = pedimento_venta_eno;
                                            }


                                            d.ejecuta("INSERT INTO tblPedimentosVtas (FOLIO, TIPO, FECHA, ADUANA, COD1_ART, CANT, PEDIMENTO, NUM_MOV) VALUES ('" + sReferenciaMov + "','NVEN'," + fecha_pedimento_venta + ",'" + num_pedimento_capa + "','" + Cod1ArtEnCaptura + "'," + cSalidaArticulo + ",'" + pedimento_venta + "'," + numreng + ");");
                                        }
                                    }
                                }

                            }
                        }
                        else
                        {
                            det_des = Math.Round(CantEnUnidadCaptura * (cPrecio - cImporteRenglon) * (cPorcentajeImp / 100), 4);
                            if ((iGravaImp == 0) || (cPorcentajeImp2 == 0))
                            {
                                det_desimp = Math.Round(CantEnUnidadCaptura * (cPrecio - cImporteRenglon) * (cPorcentajeImp2 / 100), 4);

                            }
                            else
                            {
                                det_desimp = Math.Round(((CantEnUnidadCaptura * (cPrecio - cImporteRenglon)) + det_des) * (cPorcentajeImp2 / 100), 4);
                            }

                            if ((cDescuento > 0) || (cprov > 0))
                            {
                                cNetoLinea = cPrecioPieza * cPrecio;
                                cCosVen = cPrecioPieza * cPrecio;
                                if (cCosVen != 0)
                                {
                                    cCosVen = 100 - (cPrecio * cPrecio * 100 / cCosVen);
                                }
                                else
                                {
                                    cCosVen = 0;
                                }
                                if ((cDescuento == 0) || (cprov == 0))
                                {
                                    cCosVen = cDescuento + cprov;
                                }
                            }
                            else
                            {
                                cNetoLinea = cPrecio * cPrecio;
                                cCosVen = 0;
                            }
                            cNetoLinea = Math.Round(cNetoLinea, 2);



                            //Validamos si el campo es inetegra imp
                            if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto).Length > 0)
                            { Imp_integrado = Imp_integrado + Math.Round(det_des, 4); }

                            if (d.stringValor("SELECT INTEGRA_IMP FROM tblImpuestos WHERE INTEGRA_IMP <> 0 AND COD_IMP = " + iCodImpuesto2).Length > 0)
                            { Imp_integrado = Imp_integrado + Math.Round(det_desimp, 4); }


                            //ENCUENTRA AL VENDEDOR CUANDO EL TRASPASO ES UNICO POR VENDEDOR
                            sVendedorEnvio = d.stringValor("select COD_VEN from tblvendedores WHERE COD_USU = '" + sVendedor + "';");
                            if (sVendedorEnvio.Length == 0)
                                sVendedorEnvio = "PISO";


                            // With no layer drawn, pedimento_venta is emptied, so no
                            // tblPedimentosVtas row is written and only numreng advances.
                            cSalidaArticulo = cCantidadArt;
                            cSal_PEPS = 0;
                            pedimento_venta = "";

                            fecha_pedimento_venta = (DateTime.Now.ToString("yyyyMMdd"));

                            cTotalCapasLote = cCosVenTemporal;

                            //Si el articulo tiene pedimento se genera registro en tabla de pedimentos
                            if (pedimento_venta.Length > 0)
                            {
                                if (pedimento_venta.Length > 0)
                                {
                                    objValidacionesCFDI.ValidaPedimentoCFDI(ref pedimento_venta_eno, pedimento_venta, ref num_pedimento_simple);
                                    num_pedimento_capa = pedimento_venta_eno;
                                }


                                d.ejecuta("INSERT INTO tblPedimentosVtas (FOLIO, TIPO, FECHA, ADUANA, COD1_ART, CANT, PEDIMENTO, NUM_MOV) VALUES ('" + sReferenciaMov + "','NVEN'," + fecha_pedimento_venta + ",'" + num_pedimento_capa + "','" + Cod1ArtEnCaptura + "'," + cSalidaArticulo + ",'" + pedimento_venta + "'," + numreng + ");");
                            }

                            numreng++;
                        }
                    }
                }

                // After all lines, NUM_REN is recounted from tblRenAlmacen. One captured line can
                // produce several rows: one per component, one per layer group, and one for any
                // uncovered remainder.
                rstTmp1 = d.datatableBD("SELECT COUNT(REF_MOV) AS NUM_REN FROM tblRenAlmacen WHERE REF_MOV = '" + sReferenciaMov + "';");
                if (rstTmp1.Rows.Count > 0)
                {
                    d.ejecuta("UPDATE tblGralAlmacen SET NUM_REN=" + rstTmp1.Rows[0]["NUM_REN"].ToString() + " WHERE REF_MOV='" + sReferenciaMov + "';");
                }

                // COS_TOT is the sum of COS_UNI * CAN_REN over the stored rows. SUM_CAN receives
                // dCantVenta, the base-unit total of the rows written in the loop; promotion
                // components do not add to it.
                COS_TOT = d.stringValor("SELECT SUM(COS_UNI * CAN_REN) AS total FROM tblRenAlmacen WHERE REF_MOV='" + REF_MOV + "'");

                d.ejecuta("UPDATE tblGralAlmacen SET SUM_CAN=" + dCantVenta + ",COS_TOT=" + COS_TOT + " WHERE FOL_GRL='" + sFol_Gen + "';");

            }

        }

        //RMER
        else
        {
            // Generando movimiento como REGRESO DE MERCANCIA
            //--------------------------
            //  Almacen
            //--------------------------


            sFol_Gen = RegresaFolioGrl(false, "EALM", ref sMensajeFolio);

            // Return path. The EALM general folio was read without incrementing, and the header
            // takes SUM_CAN and COS_TOT from m as given. Passing true as bSegundaVuelta leaves
            // sFolioPrincipal untouched inside GrabarGeneralAlmacen.
            bMovGeneradoConExito = GrabarGeneralAlmacen(true, sReferenciaMov, ("'" + sFechaHoy + "'"), ("'" + sHoraHoy + "'"), m.COD_ALM, m.ALM_REF, "RMER", "EALM", 1, 1, m.renglones.Count, Convert.ToDecimal(m.SUM_CANT), Convert.ToDecimal(m.COST_TOT), EstatusMovimientoAlmacen.APLICADO, sFol_Gen,
                            "RMER", sFechaRegistro, numped, "", sVendedor, m.SUC_REF, ref sFolTraspaso, ref sFolioPrincipal, ref sMensajeRegreso);

            // Advances the EALM counter only after the header has been stored with the current
            // value.
            RegresaFolioGrl(true, "EALM", ref sMensajeFolio);
            if (bMovGeneradoConExito == true)
            {
                // NUM_MOV of the new header, spliced as text into each row insert below.
                string sNumMovAlmacen = d.stringValor("SELECT NUM_MOV FROM tblGralAlmacen WHERE FOL_GRL='" + sFol_Gen + "';");

                //Renglon de entrada si grabo movimiento principal
                foreach (DetalleAlmacen rw in m.renglones)
                {
                    // NUM_MOV, REF_MOV and FOL_GRL are spliced into the text. The line's own
                    // values go through @p0 to @p13, and the arguments after the statement are
                    // listed in that same order: COD_ALM, COD1_ART, COS_UNI, ALM_REF, COD_USU,
                    // COD_UND, CAN_REN, EQV_UND, SUC_REF, TC_ART, NUM_LOT, FEC_CAD, NUM_PEDIM,
                    // FEC_PEDIM. Reordering either side pairs values with the wrong columns.
                    sSentencia = "INSERT INTO tblrenalmacen (NUM_MOV, REF_MOV, COD_ALM, COD1_ART, COS_UNI, ALM_REF, COD_USU, COD_UND, FOL_GRL, CAN_REN, EQV_UND, SUC_REF, TC_ART, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" + sNumMovAlmacen +

                     ", '" + REF_MOV + "', @p0, @p1, @p2" +

                     ", @p3, @p4, @p5, '" + sFol_Gen + "', @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)";

                    // Stock and cost change only when this insert reports success and the movement
                    // concept is EALM. Other concepts on this path store the rows alone.
                    if (d.ejecuta(sSentencia, rw.COD_ALM, rw.COD1_ART, rw.COS_UNI, rw.ALM_REF, rw.COD_USU, rw.COD_UND, rw.CAN_REN, rw.EQV_UND, rw.SUC_REF, rw.TC_ART, rw.NUM_LOT, rw.FEC_CAD, rw.NUM_PEDIM, rw.FEC_PEDIM))
                    {
                        //ACTUALIZA COSTOS Y  EXISTENCIAS
                        if (m.COD_CON == "EALM")
                        {

                            // Base units entering: CAN_REN 2 of a unit with EQV_UND 12 gives 24.
                            decimal can_ren = Convert.ToDecimal(rw.CAN_REN) * Convert.ToDecimal(rw.EQV_UND);
                            string almar = m.COD_ALM;
                            string alm1;

                            // The row's warehouse is used when it exists in tblCatAlmacenes,
                            // otherwise the header's warehouse. The checks that follow always end
                            // with almar equal to alm1.
                            if (d.stringValor("SELECT COUNT(*) FROM tblCatAlmacenes WHERE COD_ALM =@p0", rw.COD_ALM) == "0")
                            {
                                alm1 = m.COD_ALM;
                            }
                            else
                            {
                                alm1 = rw.COD_ALM;
                            }

                            if (almar == "" || almar == null)
                            {
                                almar = alm1;
                            }
                            else
                            {
                                if (almar != alm1)
                                {
                                    almar = alm1;
                                }
                            }

                            // se inserta en la capa de costo
                            GrabarCapaDeCostos(REF_MOV, "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'", "EALM", rw.COD1_ART, Convert.ToDecimal(rw.CAN_REN), rw.COD_UND, Convert.ToDecimal(rw.EQV_UND), Convert.ToDecimal(rw.COS_UNI), 1, Convert.ToDecimal(rw.TC_ART), almar, 0, can_ren, rw.NUM_LOT, rw.FEC_CAD, rw.NUM_PEDIM, rw.FEC_PEDIM);
                            // An entry layer was just written with today's date as a quoted
                            // yyyy-MM-dd literal, currency 1, and EXI_ART equal to the base-unit
                            // quantity. can_art repeats that quantity for the stock updates.
                            decimal can_art = Convert.ToDecimal(rw.CAN_REN) * Convert.ToDecimal(rw.EQV_UND);
                            //Actualiza exitencia en articulo y por almacén
                            string sqlArt = "UPDATE tblCatArticulos Set EXI_ACT = EXI_ACT + " + can_art + " WHERE COD1_ART = @p0";
                            // Both stock figures rise by the base quantity. An UPDATE that finds
                            // no tblExiPorAlmacen row for this article and warehouse changes
                            // nothing and adds no row.
                            string sqlWarehouse = "UPDATE tblExiPorAlmacen Set EXI_ALM = EXI_ALM + " + can_art + " WHERE COD1_ART = @p0 AND COD_ALM = @p1";
                            //Se ejecuta actualizacion de tabla
                            d.ejecuta(sqlArt, rw.COD1_ART); //EXISTENCIAS DEL ARTICULO
                            d.ejecuta(sqlWarehouse, rw.COD1_ART, almar); //EXISTENCIAS DEL ARTICULO POR ALMACEN
                            //Se recalcula costo promedio
                            CalCostoPromedioNET(rw.COD1_ART, "'" + DateTime.Now.ToString("yyyy-MM-dd") + "'");

                            // Aplicando Salidas

                            string sArtCad = d.stringValor("SELECT ART_CAD FROM tblCatArticulos WHERE COD1_ART =@p0", rw.COD1_ART);
                            // The average cost has just been recomputed from all EALM layers. The
                            // article counts as expiring when ART_CAD is non-empty and not "0",
                            // and that flag makes AplicarSalidasNET order layers by expiry date
                            // before movement date.
                            long can_cad = (sArtCad.Length > 0 && sArtCad != "0") ? 1 : 0;

                            bool bArticuloCaduca = false;
                            if (can_cad != 0)
                            {
                                bArticuloCaduca = true;
                            }

                            // Settles the article's pending SALM layers in almar against its entry
                            // layers, including the one just created.
                            AplicarSalidasNET(almar, rw.COD1_ART, bArticuloCaduca);

                        }

                    }
                }


            }

        }

    }

    /// <summary>
    /// Inserts one tblGralAlmacen header under a reference and general folio that no existing
    /// header uses. Returns true once a free pair is found and the insert is issued, and false when
    /// it gives up; REF_MOV holds the stored reference or stays empty. Date, time and registration
    /// arguments are spliced without quotes, so callers pass them already formatted. After a
    /// successful insert both counters are advanced through GeneraFolio.
    /// </summary>
    private bool GrabarGeneralAlmacen(bool bSegundaVuelta, string sReferenciaMov, string dFechaMov, string dHoraMov,
                                     string sCodAlmMov, string sCodAlmRef, string sCodConceptoMov, string sConceptoGralMov,
                                     int iCodMonedaMov, decimal cTipCambioMov, Int64 iNumRenMov,
                                     decimal cCantidadTotal, decimal cCostoTotal, EstatusMovimientoAlmacen EstatusMovAlm,
                                     string sFolioGeneralMov, string sConceptoMov, string dFechaRegistro, string sReferenciaAdicional,
                                     string sFolioTransferencia, string sCodigoUsuario, string sSucursalReferencia,
                                     ref string sFolTraspaso, ref string sFolioPrincipal, ref string mensajeRegreso)
    {

        clsBaseDatos d = new clsBaseDatos();
        REF_MOV = "";
        bool bRet = false;
        string sRet = "";
        bool bFolioEncontrado = false;
        int ritNUmeroVeces = 0;
        int ritLoteNumeroVeces = 0;
        DataTable rstTemp = new DataTable();

        // Retry policy: attempts re-read the stored folios without advancing them until the
        // attempt counter passes 50. Then both counters are advanced and the attempt counter
        // restarts. When this has happened a 31st time, the method returns false with a message
        // asking to check the folio sequence.
        do
        {
            // Generando Nuevos Valores
            if (sConceptoMov != "NVEN")
            {
                // For NVEN the caller's reference is kept, and only the general folio is
                // regenerated on each attempt.
                sReferenciaMov = GeneraFolio((ritNUmeroVeces > 50), sCodConceptoMov, ref sRet);
            }

            sFolioGeneralMov = RegresaFolioGrl((ritNUmeroVeces > 50), sConceptoGralMov, ref sRet);

            if (ritNUmeroVeces > 50)
            {
                ritNUmeroVeces = 0;
                ritLoteNumeroVeces++;
            }

            if (ritLoteNumeroVeces > 30)
            {
                mensajeRegreso = "Revisa consecutivo de folios";
                bRet = false;
                return bRet;
            }

            // A clash on either the reference or the general folio rejects the pair, and the loop
            // tries again.
            rstTemp = d.datatableBD("SELECT * FROM tblGralAlmacen WHERE REF_MOV='" + sReferenciaMov + "' OR FOL_GRL='" + sFolioGeneralMov + "';");
            if (rstTemp.Rows.Count == 0)
            {
                bFolioEncontrado = true;

                // Columns follow the parameter list, with the status stored as its integer value.
                // CONTAB and ENVIADO start at 0 and USU_AUT starts empty. The insert is issued
                // through datatableBD.
                d.datatableBD("INSERT INTO tblGralAlmacen (REF_MOV,FEC_MOV,COD_ALM,ALM_REF,COD_CON,HORA_MOV,COD_MON,TIP_CAM,NUM_REN,SUM_CAN,COS_TOT,COD_STS,CON_GRL,FOL_GRL,CON_CEP,FEC_REG,REF_ADI,REF_TRA,COD_USU,SUC_REF,CONTAB,ENVIADO,USU_AUT) VALUES ('" + sReferenciaMov + "'," + dFechaMov + ",'" + sCodAlmMov + "','" + sCodAlmRef + "','" + sCodConceptoMov + "'," + dHoraMov + "," + iCodMonedaMov + "," + cTipCambioMov + "," + iNumRenMov + "," + cCantidadTotal + "," + cCostoTotal + "," + (int)EstatusMovAlm + ",'" + sConceptoGralMov + "','" + sFolioGeneralMov + "','" + sConceptoMov + "'," + dFechaRegistro + ",'" + sReferenciaAdicional + "','" + sFolioTransferencia + "','" + sCodigoUsuario + "','" + sSucursalReferencia + "',0,0,'');");


            }
            ritNUmeroVeces++;

            if (bFolioEncontrado)
            {
                REF_MOV = sReferenciaMov;

                // A TALM header reports its reference through sFolTraspaso. An RMER header written
                // as a second pass copies its own reference into REF_TRA of the TALM header named
                // by sFolTraspaso, linking the two movements.
                if (sCodConceptoMov == "TALM")
                {
                    sFolTraspaso = sReferenciaMov;
                }
                else
                {
                    if (sCodConceptoMov == "RMER")
                    {
                        if (bSegundaVuelta)
                        {
                            d.ejecuta("UPDATE tblGralAlmacen SET REF_TRA='" + sReferenciaMov + "' WHERE REF_MOV='" + sFolTraspaso + "' AND COD_CON='TALM';");
                        }
                    }
                }

                // Only a first-pass header reports its reference as sFolioPrincipal.
                if (!bSegundaVuelta)
                {
                    sFolioPrincipal = sReferenciaMov;
                }
            }

        } while (!(bFolioEncontrado));

        // Both counters are advanced only after the insert, so the folio just used is not handed
        // out again; any message from GeneraFolio lands in mensajeRegreso. The general concept is
        // advanced here in tblConceptos, separately from the tblTipoConcepto counter that callers
        // advance with RegresaFolioGrl.
        if (sConceptoMov != "NVEN")
            GeneraFolio(true, sCodConceptoMov, ref mensajeRegreso);

        GeneraFolio(true, sConceptoGralMov, ref mensajeRegreso);
        //--------------------
        bRet = bFolioEncontrado;
        return bRet;
    }

    /// <summary>
    /// Returns the branch code from tblParametrosGenerales, then CodConcepto, then the folio number
    /// for that concept, optionally advancing the stored number first. NVEN, and FACT when billing
    /// per company, keep their numbers in tblEmpresa; every other concept uses FOL_CON in
    /// tblConceptos. Example: branch 01, concept TALM and FOL_CON A0099 give 01TALMA0099, or
    /// 01TALMA0100 when bIncrementa is true.
    /// </summary>
    private string GeneraFolio(bool bIncrementa, string CodConcepto, ref string mensaje, int iCodigoEmpresa = 1, bool bFacturaPorEmpresa = false)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sDescrip = "";
        string sTipoConcepto = "";
        string sFoliosTemp = "";
        string sFolio = "";
        // The branch code is read on every call and prefixed to the returned folio.
        string sCodigoSucursal = d.stringValor("SELECT COD_SUCU FROM tblParametrosGenerales;");
        // Company 0 is treated as company 1.
        if (iCodigoEmpresa == 0)
            iCodigoEmpresa = 1;
        if (CodConcepto == "NVEN" || ((CodConcepto == "FACT") && (bFacturaPorEmpresa != false)))
        {
            string sCampoFolio = "";
            if (CodConcepto == "NVEN")
            {
                sCampoFolio = "FOLIO_NV";
            }
            else
            {
                sCampoFolio = "FOLIO_FACT";
            }
            // The number is read from the requested company's row; when that row is missing,
            // company 1's row is used instead.
            DataTable rstfolios = d.datatableBD("SELECT FOLIO_NV,FOLIO_FACT FROM tblEmpresa WHERE COD_EMPRESA=" + iCodigoEmpresa + ";");
            if (rstfolios.Rows.Count > 0)
            {
                if (CodConcepto == "NVEN")
                {
                    sFoliosTemp = rstfolios.Rows[0]["FOLIO_NV"].ToString();
                }
                else
                {
                    sFoliosTemp = rstfolios.Rows[0]["FOLIO_FACT"].ToString();
                };
                // With bIncrementa false the stored number is only read. With true it passes
                // through SumaFolio and is written back before being returned.
                if (bIncrementa)
                {
                    sFoliosTemp = SumaFolio(sFoliosTemp);

                    // For company 1 the new number is also copied into tblConceptos and into the
                    // company 0 row, so the three stored copies stay equal.
                    if (iCodigoEmpresa == 1)
                    {
                        d.ejecuta("UPDATE tblConceptos SET FOL_CON='" + sFoliosTemp + "' WHERE COD_CON='" + CodConcepto + "';");
                        d.ejecuta("UPDATE tblEmpresa SET " + sCampoFolio + "='" + sFoliosTemp + "' WHERE COD_EMPRESA=0;");

                    }
                    d.ejecuta("UPDATE tblEmpresa SET " + sCampoFolio + "='" + sFoliosTemp + "' WHERE COD_EMPRESA=" + iCodigoEmpresa + ";");
                };
                sFolio = sFoliosTemp;

            }
            else
            {
                rstfolios = d.datatableBD("SELECT FOLIO_NV,FOLIO_FACT FROM tblEmpresa WHERE COD_EMPRESA=1;");
                if (rstfolios.Rows.Count > 0)
                {
                    if (CodConcepto == "NVEN")
                    {
                        sFoliosTemp = rstfolios.Rows[0]["FOLIO_NV"].ToString();
                    }
                    else
                    {
                        sFoliosTemp = rstfolios.Rows[0]["FOLIO_FACT"].ToString();
                    };
                    if (bIncrementa)
                    {
                        sFoliosTemp = SumaFolio(sFoliosTemp);

                        if (iCodigoEmpresa == 1)
                        {
                            d.ejecuta("UPDATE tblConceptos SET FOL_CON='" + sFoliosTemp + "' WHERE COD_CON='" + CodConcepto + "';");
                            d.ejecuta("UPDATE tblEmpresa SET " + sCampoFolio + "='" + sFoliosTemp + "' WHERE COD_EMPRESA=0;");

                        }
                        // In the fallback, this update changes every company row with COD_EMPRESA
                        // up to 1.
                        d.ejecuta("UPDATE tblEmpresa SET " + sCampoFolio + "='" + sFoliosTemp + "' WHERE COD_EMPRESA <=1;");
                    };
                    sFolio = sFoliosTemp;

                }

            }

        }
        else
        {
            DataTable rstfolios = d.datatableBD("SELECT * FROM tblConceptos WHERE COD_CON='" + CodConcepto + "';");

            // With no concept row, or with an empty FOL_CON, no number is appended and the result
            // is just branch plus concept.
            if ((rstfolios.Rows.Count > 0) && ((rstfolios.Rows[0]["FOL_CON"].ToString()).Length > 0))
            {
                sFoliosTemp = rstfolios.Rows[0]["FOL_CON"].ToString();
                if (bIncrementa)
                {
                    // RevisaFolioyConcepto is false when the numeric tail is all nines and cannot
                    // grow at its width. FOL_EXTRA then becomes the next folio. With no FOL_EXTRA
                    // the concept is flagged AGOTADO = 1, FOL_CON is left unchanged, and the
                    // number part returned is empty.
                    if (RevisaFolioyConcepto(CodConcepto, "COD_CON", "FOL_CON", "tblConceptos"))
                    {
                        sFoliosTemp = SumaFolio(sFoliosTemp);
                    }
                    else if (rstfolios.Rows[0]["FOL_EXTRA"].ToString().Length > 0)
                    {
                        sFoliosTemp = rstfolios.Rows[0]["FOL_EXTRA"].ToString();
                    }
                    else
                    {
                        sFoliosTemp = "";
                    }

                    if (sFoliosTemp.Length > 0)
                    {
                        sFolio = sFoliosTemp;
                        d.ejecuta("UPDATE tblConceptos SET FOL_CON='" + sFoliosTemp + "' WHERE COD_CON='" + CodConcepto + "';");

                        // New FACT numbers are also copied into tblEmpresa, to company 0 and to
                        // company 1.
                        if (CodConcepto == "FACT")
                        {
                            if (iCodigoEmpresa == 1)
                            {
                                d.ejecuta("UPDATE tblEmpresa SET FOLIO_FACT='" + sFoliosTemp + "' WHERE COD_EMPRESA=0;");
                                d.ejecuta("UPDATE tblEmpresa SET FOLIO_FACT='" + sFoliosTemp + "' WHERE COD_EMPRESA=" + iCodigoEmpresa + ";");
                            }
                        }
                    }
                    else
                    {
                        d.ejecuta("UPDATE tblConceptos SET AGOTADO=1 WHERE COD_CON='" + CodConcepto + "';");
                    }
                }
                else
                {
                    sFolio = sFoliosTemp;
                }
                // Description and type are used only by the message built below.
                sDescrip = rstfolios.Rows[0]["DES_CON"].ToString();
                sTipoConcepto = rstfolios.Rows[0]["TIP_MOV"].ToString();
            }
        };
        sFolio = sCodigoSucursal + CodConcepto + sFolio;

        if (sFolio.Length == 0)
        {
            d.ejecuta("UPDATE tblConceptos SET AGOTADO=0 WHERE COD_CON='" + CodConcepto + "';");

            if (sTipoConcepto == "FACT")
            {
                mensaje = ("La serie de facturas " + sDescrip + Environment.NewLine + "se ha agotado. Favor de avisar al supervisor");
            }
            else
            {
                mensaje = ("El folio para el concepto " + sDescrip + Environment.NewLine + "no es válido. Favor de avisar al supervisor");

            }
        }
        return sFolio;
    }

    /// <summary>
    /// Same scheme as GeneraFolio's concept branch, but against COD_TIP and FOL_TIP of
    /// tblTipoConcepto. The result is branch code, then CodConcepto, then the folio number, which
    /// is advanced and stored first when bIncrementa is true. Generatraspaso calls it once without
    /// incrementing to learn FOL_GRL, and again with incrementing after the header is stored.
    /// </summary>
    private string RegresaFolioGrl(bool bIncrementa, string CodConcepto, ref string mensaje)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sDescrip = "";
        string sFolioDatabase = "";
        string sFolio = "";
        string sCodigoSucursal = d.stringValor("SELECT COD_SUCU FROM tblParametrosGenerales;");
        DataTable rstfolios = d.datatableBD("SELECT * FROM tblTipoConcepto WHERE COD_TIP='" + CodConcepto + "';");

        if (rstfolios.Rows.Count > 0)
        {
            // An empty FOL_TIP leaves the number part empty without touching the table.
            if ((rstfolios.Rows[0]["FOL_TIP"].ToString()).Length > 0)
            {
                sFolioDatabase = rstfolios.Rows[0]["FOL_TIP"].ToString();
                if (bIncrementa)
                {
                    if (RevisaFolioyConcepto(CodConcepto, "COD_TIP", "FOL_TIP", "tblTipoConcepto"))
                    {
                        sFolioDatabase = SumaFolio(sFolioDatabase);
                    }
                    else if (rstfolios.Rows[0]["FOL_EXTRA"].ToString().Length > 0)
                    {
                        sFolioDatabase = rstfolios.Rows[0]["FOL_EXTRA"].ToString();
                    }
                    else
                    {
                        sFolioDatabase = "";
                    }

                    // A usable number is written back. An empty one flags AGOTADO = 1 instead,
                    // leaves FOL_TIP as it was, and yields an empty number part.
                    if (sFolioDatabase.Length > 0)
                    {
                        d.ejecuta("UPDATE tblTipoConcepto SET FOL_TIP='" + sFolioDatabase + "' WHERE COD_TIP='" + CodConcepto + "';");
                    }
                    else
                    {
                        d.ejecuta("UPDATE tblTipoConcepto SET AGOTADO=1 WHERE COD_TIP='" + CodConcepto + "';");
                    }
                }

                sFolio = sFolioDatabase;
            }
            sDescrip = rstfolios.Rows[0]["DES_TIP"].ToString();
        }

        sFolio = sCodigoSucursal + CodConcepto + sFolio;

        if (sFolio.Length == 0)
        {
            d.ejecuta("UPDATE tblTipoConcepto SET AGOTADO=0 WHERE COD_TIP='" + CodConcepto + "';");
            mensaje = ("El folio para el concepto " + sDescrip + Environment.NewLine + "no es válido. Favor de avisar al supervisor");
        }
        return sFolio;
    }

    /// <summary>
    /// Reports whether the numeric tail of the stored folio can be incremented without gaining a
    /// digit. The tail is prefixed with 1 and incremented, and a leading 2 means every digit was 9.
    /// Example: 0999 gives 10999 + 1 = 11000, valid; 999 gives 1999 + 1 = 2000, not valid. A folio
    /// with no digits gives 1 + 1 = 2 and counts as exhausted. A missing row returns false, and a
    /// tail longer than 18 digits overflows Int64.
    /// </summary>
    private bool RevisaFolioyConcepto(string CodConcepto, string sCampo1, string sCampo2, string sTabla)
    {
        string sFolioTabla = "";
        bool bFolioValido = false;
        clsBaseDatos d = new clsBaseDatos();

        // Column and table names are spliced into the query, so callers pass one of the two
        // column-and-table sets used in this class.
        DataTable rstFolioxConcepto = d.datatableBD("SELECT (" + sCampo1 + ") AS COD_FOL,(" + sCampo2 + ") AS FOL_FOL FROM " +
                                        sTabla + " WHERE " + sCampo1 + "='" + CodConcepto + "';");
        if (rstFolioxConcepto.Rows.Count > 0)
        {
            sFolioTabla = rstFolioxConcepto.Rows[0]["FOL_FOL"].ToString();

            string strNumero;
            int intSuma1 = 0;
            strNumero = ParteNumericaDelFolio(sFolioTabla, ref intSuma1);

            Int64 numero2 = Convert.ToInt64("1" + strNumero) + 1;
            if (numero2.ToString().Substring(0, 1) == "2")
            {
                bFolioValido = false;
            }
            else
            {
                bFolioValido = true;
            }
        }

        return bFolioValido;
    }

    /// <summary>
    /// Adds one to the numeric tail while keeping its width and the text before it, so A0099
    /// becomes A0100. An all-nines tail grows by one digit, so A999 becomes A1000. With no numeric
    /// tail only the first character is kept and 1 is appended, so AB becomes A1. An empty folio
    /// throws when its prefix is taken.
    /// </summary>
    private string SumaFolio(string Folio, int AddValue = 1)
    {
        int Suma1 = 0;
        string strNumero = "";
        string sRet = "";
        strNumero = ParteNumericaDelFolio(Folio, ref Suma1);
        if (strNumero.Length == 0)
            Suma1 = 1;

        Int64 numero2 = Convert.ToInt64("1" + strNumero) + 1;
        if (numero2.ToString().Substring(0, 1) == "2")
        {
            sRet = "1" + numero2.ToString().Substring(1);
        }
        else
        {
            sRet = numero2.ToString().Substring(1);
        }

        // Suma1 is the index where the tail starts, so the text before it is carried over
        // unchanged.
        sRet = Folio.Substring(0, Suma1) + sRet;
        return sRet;
    }

    /// <summary>
    /// Tries longer and longer suffixes from the right end and stops at the first one that does not
    /// parse as Int64. PosicionNumeros is the index where the numeric tail starts. A0099 returns
    /// 0099 with position 1. Int64.TryParse accepts a leading sign and surrounding spaces, so such
    /// characters can become part of the tail.
    /// </summary>
    private string ParteNumericaDelFolio(string Folio, ref int PosicionNumeros)
    {
        string sRet = "";
        string sTemp = "";
        Int64 temp;
        PosicionNumeros = 0;

        for (int i = Folio.Length; i > 0; i--)
        {
            sTemp = Folio.Substring(i - 1);

            if (!(Int64.TryParse(sTemp, out temp)))
            {
                PosicionNumeros = i;

                break;
            }

        };

        // A folio made only of digits is returned whole with position 0, so SumaFolio keeps no
        // prefix.
        if (PosicionNumeros == 0)
        {
            sRet = Folio;
        }
        else
        {
            sRet = Folio.Substring(PosicionNumeros);
        }
        return sRet;
    }

    // Un paquete dependiente sale en sus componentes: un renglón por componente, en su unidad y por la cantidad de paquetes
    private System.Collections.Generic.IEnumerable<DetalleAlmacen> RenglonesDelTraspaso(DetalleAlmacen g)
    {
        // A line that is not a dependent package passes through unchanged. Otherwise each
        // component row yields a line copying the package line's warehouse, cost, user, exchange,
        // lot and pedimento fields, with the component's code and unit. Its quantity is CAN_ART
        // times the package quantity, stored as text, so 2 per package and 3 packages give 6.
        // EQV_UND is copied from the package line, not from the component's unit.
        if (!ValidarArticulo(g.COD1_ART, PSValidacionDeArticulo.EsPaqueteDependiente))
            return new[] { g };
        clsBaseDatos d = new clsBaseDatos();
        return d.datatableBD("SELECT COD1_ART,CAN_ART,COD_UND FROM tblRenPaquetes WHERE COD1_PAQ=@p0;", g.COD1_ART).Rows.Cast<DataRow>().Select(rw => new DetalleAlmacen
        {
            COD_ALM = g.COD_ALM, COD1_ART = rw["COD1_ART"].ToString(), COS_UNI = g.COS_UNI, ALM_REF = g.ALM_REF, COD_USU = g.COD_USU, COD_UND = rw["COD_UND"].ToString(),
            CAN_REN = (Convert.ToDecimal(rw["CAN_ART"].ToString()) * Convert.ToDecimal(g.CAN_REN)).ToString(), EQV_UND = g.EQV_UND, SUC_REF = g.SUC_REF, TC_ART = g.TC_ART,
            NUM_LOT = g.NUM_LOT, FEC_CAD = g.FEC_CAD, NUM_PEDIM = g.NUM_PEDIM, FEC_PEDIM = g.FEC_PEDIM
        });
    }

    /// <summary>
    /// Returns false for EsArticuloReservado without querying. For any other option it stores the
    /// message flags and the code in fields, then delegates to ValidacionDeArticulo.
    /// </summary>
    private bool ValidarArticulo(string CodigoDeArticulo, PSValidacionDeArticulo OpcionDeValidacion, bool MostrarMensajes = false, bool VentanaGrande = false)
    {
        bool ValidarArticulo = false;
        if (OpcionDeValidacion != PSValidacionDeArticulo.EsArticuloReservado)
        {
            this.bMostrarMensajes = MostrarMensajes;
            this.bMensajeGrande = VentanaGrande;
            sCodigoArticulo = CodigoDeArticulo;
            ValidarArticulo = ValidacionDeArticulo(sCodigoArticulo, OpcionDeValidacion);
        }
        return ValidarArticulo;
    }

    private bool ValidacionDeArticulo(string CodigoDeArticulo, PSValidacionDeArticulo OpcionDeValidacion)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sSql = "";
        bool resultado = false;
        // Alternate codes from tblCodArticuloExtra are resolved first, and every lookup below uses
        // the principal code.
        sCodigoPpalArticulo = CodigoPrincipalArticulo(CodigoDeArticulo);

        //******************************************************
        //Se crea una bandera VERDADERO si el artículo pertenece al grupo de ERRORES PROGRAMADOS
        //******************************************************
        if (OpcionDeValidacion != PSValidacionDeArticulo.EsArticuloReservado)
        {
            switch (OpcionDeValidacion)
            {
                case PSValidacionDeArticulo.EsArticuloReservado:
                    break;
                case PSValidacionDeArticulo.EstaCaducidadActiva:
                    break;
                case PSValidacionDeArticulo.EsProducto:
                    break;
                case PSValidacionDeArticulo.EsServicio:
                    break;
                case PSValidacionDeArticulo.EsTiempoAire:
                    break;
                case PSValidacionDeArticulo.EsPaquete:
                    break;
                case PSValidacionDeArticulo.EstaEnPaquete:
                    break;
                case PSValidacionDeArticulo.EsPaqueteDependiente:
                    break;
                case PSValidacionDeArticulo.EstaEnPaqueteDependiente:
                    break;
                case PSValidacionDeArticulo.EsRecetaBase:
                    break;
                case PSValidacionDeArticulo.EsRecetaModificable:
                    break;
                case PSValidacionDeArticulo.EsSegmento:
                    break;
                case PSValidacionDeArticulo.EsSegmentable:
                    break;
                case PSValidacionDeArticulo.VentaSoloUnidadBase:
                    break;
                case PSValidacionDeArticulo.VentaPermitida:
                    break;
                case PSValidacionDeArticulo.EsMercancia_y_Consignacion:
                    break;
                case PSValidacionDeArticulo.EsMercancia:
                    break;
                case PSValidacionDeArticulo.EsSoloMercancia:
                    break;
                case PSValidacionDeArticulo.EnAgrupaBloqueada:
                    break;
                case PSValidacionDeArticulo.EnAgrupaPermCambiaPrecio:
                    break;
                case PSValidacionDeArticulo.EnAgrupacionLibre:
                    break;
                case PSValidacionDeArticulo.EsPaquetePromocion:
                    break;
                case PSValidacionDeArticulo.EstaEnPaquetePromo:
                    break;
            }
        }
        // Most options only build a COUNT query in this switch; it runs once afterwards, and any
        // result other than "0" means true. Options that need two counts run them inline and clear
        // sSql, so the shared step is skipped for them. EsArticuloReservado decides from the code
        // alone.
        sSql = "";
        //******************************************************

        switch (OpcionDeValidacion)
        {
            case PSValidacionDeArticulo.Existe:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE COD1_ART='" + sCodigoPpalArticulo + "';";
                break;
            case PSValidacionDeArticulo.EsArticuloReservado:
                // Compares the code as received, not the principal code.
                if ((CodigoDeArticulo == "VTADIA") || (CodigoDeArticulo == "DEPURADO") || (CodigoDeArticulo == "PSECOMISION") || (CodigoDeArticulo == "PS_CFDI33_GLOBAL_SAT"))
                {
                    resultado = true;
                }
                break;
            case PSValidacionDeArticulo.EstaCaducidadActiva:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (ART_CAD<>0);";
                break;
            case PSValidacionDeArticulo.EsProducto:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIPO=1);";
                break;
            case PSValidacionDeArticulo.EsServicio:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (ES_SERVICIO<>0);";
                break;
            case PSValidacionDeArticulo.EsTiempoAire:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblMontosTA WHERE CLAVE_TA='" + sCodigoPpalArticulo + "';";
                break;
            case PSValidacionDeArticulo.EsPaquete:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (ART_PAQ<>0);";
                break;
            case PSValidacionDeArticulo.EstaEnPaquete:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblRenPaquetes WHERE COD1_ART='" + sCodigoPpalArticulo + "';";
                break;
            case PSValidacionDeArticulo.EsPaqueteDependiente:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoPpalArticulo + "') AND (ES_DEPEND=1);";
                break;
            case PSValidacionDeArticulo.EsPaquetePromocion:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoPpalArticulo + "') AND (ES_DEPEND=2);";
                break;
            case PSValidacionDeArticulo.EstaEnPaqueteDependiente:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes INNER JOIN tblRenPaquetes ON tblEncPaquetes.COD1_PAQ=tblRenPaquetes.COD1_PAQ WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (ES_DEPEND=1);";
                break;
            case PSValidacionDeArticulo.EstaEnPaquetePromo:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes INNER JOIN tblRenPaquetes ON tblEncPaquetes.COD1_PAQ=tblRenPaquetes.COD1_PAQ WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (ES_DEPEND=2);";
                break;
            case PSValidacionDeArticulo.EsRecetaBase:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoPpalArticulo + "') AND (REC_BASE<>0);";
                break;
            case PSValidacionDeArticulo.EsRecetaModificable:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblEncPaquetes WHERE (COD1_PAQ='" + sCodigoPpalArticulo + "') AND (REC_MODIF<>0);";
                break;
            case PSValidacionDeArticulo.EsSegmentable:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIPO=2);";
                break;
            case PSValidacionDeArticulo.EsSegmento:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIPO=3);";
                break;
            case PSValidacionDeArticulo.VentaSoloUnidadBase:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (VTA_SOLOBASE=1);";
                break;
            case PSValidacionDeArticulo.VentaPermitida:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblCatArticulos WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (VTA_SOLOBASE<>2);";
                break;
            case PSValidacionDeArticulo.EsMercancia:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIP = 1);";
                break;
            case PSValidacionDeArticulo.EsMercancia_y_Consignacion:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIP IN(1,4,5,6));";
                break;
            case PSValidacionDeArticulo.EsSoloMercancia:
                // Example: an article with types {1} gives true. {1, 4} gives false because the
                // second count is not 0. {4} gives false because the first count is 0 and the
                // second query is not run.
                sSql = d.stringValor("SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIP = 1);");
                if (sSql != "0")
                {
                    resultado = true;
                }
                if (resultado)
                {
                    sSql = d.stringValor("SELECT COUNT(*) AS CAMPO_VAL FROM tblArtTiposAlmacen WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (COD_TIP>1);");
                }
                if (sSql != "0")
                {
                    resultado = false;
                }
                sSql = "";

                break;
            case PSValidacionDeArticulo.EnAgrupacionLibre:
                resultado = true;
                // Unlike the shared step, a non-zero count here makes the result false rather than
                // true.
                sSql = d.stringValor("SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND ((BLOQ_CAMBIO<>0) OR (BLOQ_PCIO<>0));");
                if (sSql != "0")
                {
                    resultado = false;
                }
                sSql = "";
                break;
            case PSValidacionDeArticulo.EnAgrupaBloqueada:
                sSql = "SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND ((BLOQ_CAMBIO<>0) AND (BLOQ_PCIO<>0));";
                break;
            case PSValidacionDeArticulo.EnAgrupaPermCambiaPrecio:
                // Two counts: a grouping with BLOQ_PCIO = 0 sets true, and then any grouping with
                // BLOQ_PCIO non-zero sets it back to false. With no grouping the first count is 0
                // and the result stays false.
                sSql = d.stringValor("SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (BLOQ_PCIO=0);");
                if (sSql != "0")
                {
                    resultado = true;
                }
                if (resultado)
                {
                    sSql = d.stringValor("SELECT COUNT(*) AS CAMPO_VAL FROM tblGpoArticulos INNER JOIN tblCatAgrupacionArt ON tblGpoArticulos.COD_AGR=tblCatAgrupacionArt.COD_AGR WHERE (COD1_ART='" + sCodigoPpalArticulo + "') AND (BLOQ_PCIO<>0);");
                }
                if (sSql != "0")
                {
                    resultado = false;
                }
                sSql = "";
                break;
        }
        // Shared step for options that left a query in sSql. The count text is compared with "0",
        // so any other text counts as a match.
        if (sSql.Length > 0)
        {
            sSql = d.stringValor(sSql);


            if (sSql != "0")
            {
                resultado = true;
            }
        }


        return resultado;
    }

    /// <summary>
    /// Resolves the principal code, then returns COD_ART of the first tblSegmentables row whose
    /// COD_SEG matches it, or an empty string when there is none. Also overwrites the
    /// sCodigoArticulo field.
    /// </summary>
    private string SegmentableDelArticulo(string CodigoDelArticulo, bool MostrarMensajes = false)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sRet = "";

        sCodigoArticulo = CodigoPrincipalArticulo(CodigoDelArticulo);
        DataTable rstSegmentable = d.datatableBD("SELECT COD_ART,COD_SEG FROM tblSegmentables WHERE COD_SEG='" + sCodigoArticulo + "';");
        if (rstSegmentable.Rows.Count > 0)
        {
            sRet = rstSegmentable.Rows[0]["COD_ART"].ToString();
        }
        return sRet;
    }

    /// <summary>
    /// Maps an alternate code to its principal COD_ART through tblCodArticuloExtra. When the lookup
    /// text is empty, the code is returned unchanged.
    /// </summary>
    private string CodigoPrincipalArticulo(string sCodigoDelArticulo)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sRet = d.stringValor("SELECT COD_ART FROM tblCodArticuloExtra WHERE CODART_EXTRA='" + sCodigoDelArticulo + "';");
        if (sRet.Length == 0)
        {
            sRet = sCodigoDelArticulo;
        }
        return sRet;
    }

    /// <summary>
    /// FEC_VEN is set from sFecha spliced bare, so callers pass yyyyMMdd digits without quotes.
    /// </summary>
    private void ActualizarFechaDeUltimaVenta(string sCod1Art, string sFecha)
    {
        clsBaseDatos d = new clsBaseDatos();
        d.ejecuta("UPDATE tblCatArticulos SET FEC_VEN=" + sFecha + "  WHERE COD1_ART='" + sCod1Art + "';");
    }

    /// <summary>
    /// True when any row's NUM_RENGLON, compared as text, equals the given row number; an empty
    /// table gives false.
    /// </summary>
    private bool ValidarCapasEnArreglo(DataTable rstArregloCapas, Int64 iNumRenglonGrid)
    {
        bool ValidarCapasEnArreglo = false;

        foreach (DataRow rw in rstArregloCapas.Rows)
        {
            if (rw["NUM_RENGLON"].ToString() == iNumRenglonGrid.ToString())
            {
                ValidarCapasEnArreglo = true;
                break;
            }
        }
        return ValidarCapasEnArreglo;
    }

    /// <summary>
    /// Moves a promotion package out of sAlmacen as its leaf components. Each component stocked in
    /// that warehouse loses stock and gets a detail row and a SALM layer at its cost per base unit;
    /// SalidaPromedioNET then settles that layer against entry layers. cCosPro sums COS_PRO times
    /// quantity over the moved components, and cCosVen over all components. The header is found
    /// through its general folio sGrlAlmVta.
    /// </summary>
    private void MovPaquetesPromocion(string sFolConVta, string sGrlAlmVta, string sUsuReg,
                                   string sAlmacen, byte ManejaBD, string sCodigoPaq, decimal cCantidadPaq,
                                   ref decimal cCosPro, ref decimal cCosVen, ref string sFecHoy, Int32 iRenVta)
    {

        DataTable rstTabSalidaAlmacen = new DataTable();
        clsBaseDatos d = new clsBaseDatos();

        int iCodigoMoneda = 0;
        Int64 iNumAMov = 0;
        string sCod1Art = "";
        decimal cCantidadArt = 0;
        decimal cCosUni = 0;
        decimal cTipoCambio = 0;
        decimal cEquivalencia = 0;
        string sCodigoUnidad = "";
        string sCodAlmGral = "";
        string sFolCon = "";
        string sFechaEntrada = "";
        string sPedimentoNumero = "";
        string sPedimentoFecha = "";
        decimal cCostoPEPS = 0;

        DataTable rstTemp = new DataTable();
        string sFecAMomen;

        sFecAMomen = DateTime.Now.ToString("yyyyMMdd");

        sFolCon = sFolConVta;
        sFechaEntrada = sFecAMomen;


        //parametros genErales
        rstTemp = d.datatableBD("SELECT NUM_MOV FROM tblGralAlmacen WHERE FOL_GRL='" + sGrlAlmVta + "';");
        // NUM_MOV of the header holding general folio sGrlAlmVta. It is 0 when no row is returned,
        // and it is used as NUM_MOV of every component row.
        if (rstTemp.Rows.Count > 0)
            iNumAMov = Convert.ToInt64(rstTemp.Rows[0]["NUM_MOV"].ToString());

        // Both ref outputs are restarted, so the caller's previous values are discarded.
        cCosPro = 0;
        cCosVen = 0;
        // Fills rstTabSalidaAlmacen with one row per leaf article: code, base-unit quantity for
        // cCantidadPaq packages, base-unit code, cost per base unit, currency, and the warehouse
        // code when the article is stocked in sAlmacen.
        DesglosarPaquetePromo(sCodigoPaq, cCantidadPaq, ref rstTabSalidaAlmacen, sAlmacen);

        foreach (DataRow rw in rstTabSalidaAlmacen.Rows)
        {
            sCod1Art = rw["COD1_ART"].ToString();
            cCantidadArt = Convert.ToDecimal(rw["CAN_ART"].ToString());
            sCodigoUnidad = rw["COD_UND"].ToString();
            cCosUni = Convert.ToDecimal(rw["COS_PRO"].ToString());
            sCodAlmGral = rw["COD_ALM"].ToString();
            iCodigoMoneda = Convert.ToInt32(rw["MON_ART"].ToString());

            // The exchange rate stays 1 for currency 1, and whenever tblMonedas has no row for the
            // component's currency.
            cTipoCambio = 1;

            //Actualizando fecha de ultima venta en tblcatarticulos
            ActualizarFechaDeUltimaVenta(sCod1Art, sFecHoy);
            //Obteniendo equivalencia del art
            rstTemp = d.datatableBD("SELECT EQV_UND,COS_PRO FROM tblUndCosPreArt WHERE (COD1_ART='" + sCod1Art + "' AND COD_UND='" + sCodigoUnidad + "');");
            // DesglosePromocion stores each component in its base unit, so this equivalence is
            // normally 1. When the component had no base-unit row its unit code is empty, the
            // lookup misses, and 1 is used as well.
            if (rstTemp.Rows.Count > 0)
            {
                cEquivalencia = Convert.ToDecimal(rstTemp.Rows[0]["EQV_UND"].ToString());

            }
            else
            {
                cEquivalencia = 1;
            }

            //Obteniendo tipo de cambio de la moneda
            if (iCodigoMoneda != 1)
            {
                // Only currencies other than 1 are looked up.
                rstTemp = d.datatableBD("SELECT TIP_CAM FROM tblMonedas WHERE COD_MON=" + iCodigoMoneda + ";");
                if (rstTemp.Rows.Count > 0)
                {
                    cTipoCambio = Convert.ToDecimal(rstTemp.Rows[0]["TIP_CAM"].ToString());

                }
            }

            //Actualizando la existencia
            if (sCodAlmGral.Length > 0)
            {
                // Only components found in the warehouse during expansion carry a warehouse code.
                // The others skip stock, rows and layers but still add to cCosVen.
                d.ejecuta("UPDATE tblCatArticulos SET EXI_ACT=EXI_ACT-" + (cCantidadArt * cEquivalencia) + " WHERE COD1_ART='" + sCod1Art + "';");

                d.ejecuta("UPDATE tblExiPorAlmacen SET EXI_ALM=EXI_ALM-" + (cCantidadArt * cEquivalencia) + " WHERE COD1_ART='" + sCod1Art + "' AND COD_ALM='" + sCodAlmGral + "';");

                //Actualiza capas de costos de almacen que capture

                sPedimentoNumero = "";
                sPedimentoFecha = GenerarFecha("18000101");
                // Looks for a pedimento already registered for this sale reference, component and
                // row number (NUM_MOV = iRenVta). FECHA is cast straight to DateTime, so a null
                // value there throws.
                rstTemp = d.datatableBD("SELECT PEDIMENTO, FECHA FROM tblPedimentosVtas WHERE (TIPO='NVEN') AND (FOLIO='" + sFolConVta + "') AND (COD1_ART='" + sCod1Art + "') AND (NUM_MOV=" + iRenVta + ");");
                if (rstTemp.Rows.Count > 0)
                {
                    sPedimentoNumero = rstTemp.Rows[0]["PEDIMENTO"].ToString();
                    sPedimentoFecha = ((DateTime)rstTemp.Rows[0]["FECHA"]).ToString("yyyyMMdd");
                }


                // The detail row holds the quantity in the component's unit with its equivalence.
                // The SALM layer below holds the same amount in base units as both CAN_ART and
                // EXI_ART, so SalidaPromedioNET can draw it down.
                GrabarRenglonAlmacen(iNumAMov, sFolCon, sCodAlmGral, "", sCod1Art, cCantidadArt, sCodigoUnidad, (cCosUni * cTipoCambio), sUsuReg, sGrlAlmVta, cEquivalencia, "", cTipoCambio, "", GenerarFecha("18000101"), sPedimentoNumero, sPedimentoFecha);
                GrabarCapaDeCostos(sFolCon, GenerarFecha(sFechaEntrada), "SALM", sCod1Art, (cCantidadArt * cEquivalencia), sCodigoUnidad, cEquivalencia, cCosUni, iCodigoMoneda, cTipoCambio, sCodAlmGral, 0, (cCantidadArt * cEquivalencia), "", GenerarFecha("18000101"), sPedimentoNumero, sPedimentoFecha);
                // cCosPro grows by COS_PRO times quantity: components of 3 at 4.00 and 1 at 10.00
                // give 22.00.
                cCosPro = cCosPro + (Convert.ToDecimal(rw["COS_PRO"].ToString()) * cCantidadArt);
                SalidaPromedioNET(rw["COD_ALM"].ToString(), sFolCon, ref cCostoPEPS, sCod1Art);
            }

            cCosVen = cCosVen + (Convert.ToDecimal(rw["COS_PRO"].ToString()) * cCantidadArt);

        }
    }

    /// <summary>
    /// Expands a promotion package into its leaf articles. The first DesglosePromocion call adds
    /// the direct components and queues nested packages in rstApuntador with their multiplied
    /// quantity. The loop then expands each queued entry, and because it rereads Rows.Count on
    /// every pass, entries queued during the loop are expanded too.
    /// </summary>
    private void DesglosarPaquetePromo(string codPaq, decimal canPaq, ref DataTable rstNuevosRenglones, string sCodAlmBase)
    {
        int iCntRenglon = 0;
        //' PRIMERO SE CREO PARA RECIBIR LA INFORMACION DEL DESGLOSE, ENDESPUES SOLO PARA ACTUAR COMO ' APUNTADOR PARA EL DESGLOSE DE LAS COLECCIONES ANTERIORES
        DataTable rstApuntador = new DataTable();

        //' GUARDAR ARTICULOS QUE COMPONEN EL PAQUETE
        //' COLECCION PARA RECIBIR UN NUEVO RENGLON CON LA INFORMACION NECESARIA
        DataTable rstRenPaquetes = new DataTable();
        rstRenPaquetes.Columns.Add("COD1_PAQ", typeof(string));
        rstRenPaquetes.Columns.Add("COD1_ART", typeof(string));
        rstRenPaquetes.Columns.Add("CAN_ART", typeof(decimal));
        rstRenPaquetes.Columns.Add("COD_UND", typeof(string));
        rstRenPaquetes.Columns.Add("EQV_UND", typeof(decimal));
        rstRenPaquetes.Columns.Add("COD_ALM", typeof(string));
        rstRenPaquetes.Columns.Add("COS_PRO", typeof(decimal));
        rstRenPaquetes.Columns.Add("MON_ART", typeof(int));

        // Apuntador en Dt
        rstApuntador.Columns.Add("PRI_PAQ", typeof(string));
        rstApuntador.Columns.Add("CAN_PRI", typeof(decimal));
        rstApuntador.Columns.Add("SUB_PAQ", typeof(string));
        rstApuntador.Columns.Add("CAN_SUB", typeof(decimal));


        // Queued entries are processed only when the top package contains at least one nested
        // package; otherwise its direct components are already complete.
        if (DesglosePromocion(codPaq, canPaq, codPaq, ref rstApuntador, ref rstRenPaquetes, sCodAlmBase))
        {
            iCntRenglon = 0;

            for (int iApuntador = 0; iApuntador < rstApuntador.Rows.Count; iApuntador++)
            {
                DataRow rw = rstApuntador.Rows[iApuntador];
                codPaq = rw["PRI_PAQ"].ToString();

                // Example: package P holds 2 of sub-package S, and S holds 4 of article B.
                // Ordering 3 P queues (P, 3, S, 6). Expanding S then finds that entry by SUB_PAQ
                // and gives 4 * 6 = 24 B, recorded under COD1_PAQ P.
                if (DesglosePromocion(codPaq, Convert.ToDecimal(rw["CAN_SUB"].ToString()), rw["SUB_PAQ"].ToString(), ref rstApuntador, ref rstRenPaquetes, sCodAlmBase))
                {
                    iCntRenglon++;
                }
                else
                {
                    iCntRenglon = rstApuntador.Rows.Count - 1;
                }

            }
        }

        // Copy returns an independent table with the same columns and rows, which replaces the
        // caller's reference.
        rstNuevosRenglones = rstRenPaquetes.Copy();

    }

    /// <summary>
    /// Reads the components of Codigo with their catalog row and the cost row of their unit; the
    /// inner joins drop components lacking either. Nested packages are queued in rstApuntador. Leaf
    /// articles are converted to base units, priced per base unit, and merged into rstRenPaquetes
    /// by article code. Returns true when at least one nested package was queued.
    /// </summary>
    private bool DesglosePromocion(string codPaq, decimal CantPri, string Codigo, ref DataTable rstApuntador, ref DataTable rstRenPaquetes, string sCodAlmBase)
    {
        //'COLECCION PARA ALMACENAR .. TEMPORALMENTE - LO QUE CONTIENE DE INFORMACION EL PAQUETE
        DataTable rstTabMaestro = new DataTable();
        clsBaseDatos d = new clsBaseDatos();
        DataTable rstTemp = new DataTable();
        bool ValidarArticulo = false;
        bool usarCostoRep = false;

        int iRenglon;
        int iCodigoMoneda;
        string sCodUndBaseTemp = "";
        string sCodigoMoneda = "";
        decimal costo = 0;
        decimal cCantidadArt = 0;

        rstTemp = d.datatableBD("SELECT PV_COSTOREP FROM tblParametrosGenerales;");
        usarCostoRep = false;
        if (rstTemp.Rows.Count > 0)
        {
            // Here any PV_COSTOREP text other than "0", even empty text, selects COS_REP.
            usarCostoRep = (rstTemp.Rows[0]["PV_COSTOREP"].ToString() == "0" ? false : true);
        }

        rstTabMaestro = d.datatableBD("SELECT COD1_PAQ,tblRenPaquetes.COD1_ART,CAN_ART,tblRenPaquetes.COD_UND,ART_PAQ,EQV_UND,COS_PRO,COS_REP FROM (tblRenPaquetes INNER JOIN tblCatArticulos ON tblRenPaquetes.COD1_ART = tblCatArticulos.COD1_ART) INNER JOIN tblUndCosPreArt ON (tblRenPaquetes.COD_UND= tblUndCosPreArt.COD_UND AND tblRenPaquetes.COD1_ART=tblUndCosPreArt.COD1_ART) WHERE tblRenPaquetes.COD1_PAQ='" + Codigo + "';");

        ValidarArticulo = false;

        foreach (DataRow rw in rstTabMaestro.Rows)
        {
            // A non-zero ART_PAQ marks a nested package. It is queued with its quantity times
            // CantPri and not priced here.
            if (rw["ART_PAQ"].ToString() != "0")
            {
                rstApuntador.Rows.Add(rw["COD1_PAQ"].ToString(), CantPri, rw["COD1_ART"].ToString(), Convert.ToDecimal(rw["CAN_ART"].ToString()) * CantPri);

                ValidarArticulo = true;
                continue;
            }
            else
            {

                // A leaf's quantity is multiplied by the queued quantity of the package that
                // contains it when that package appears in rstApuntador as SUB_PAQ, and by CantPri
                // otherwise.
                cCantidadArt = Convert.ToDecimal(rw["CAN_ART"].ToString());
                if (rstApuntador.Rows.Count > 0)
                {
                    iRenglon = dtBuscaIdRenglon(rstApuntador, "SUB_PAQ", rw["COD1_PAQ"].ToString());
                    if (iRenglon >= 0)
                    {
                        cCantidadArt = cCantidadArt * Convert.ToDecimal(rstApuntador.Rows[iRenglon]["CAN_SUB"].ToString());
                    }
                    else
                    {
                        cCantidadArt = cCantidadArt * CantPri;
                    }
                }
                else
                {
                    cCantidadArt = cCantidadArt * CantPri;
                }
            }

            costo = 0;

            // Cost per base unit is taken from the base-unit row when one exists. Otherwise it is
            // the cost of the component's own unit divided by that unit's EQV_UND, so 120 for a
            // unit of 12 gives 10. An EQV_UND of 0 leaves the cost undivided.
            rstTemp = d.datatableBD("SELECT COD_UND,COS_PRO,COS_REP FROM tblUndCosPreArt WHERE EQV_UND=1 AND COD1_ART='" + rw["COD1_ART"].ToString() + "';");

            if (rstTemp.Rows.Count > 0)
            {
                sCodUndBaseTemp = rstTemp.Rows[0]["COD_UND"].ToString();
                costo = Convert.ToDecimal(rstTemp.Rows[0]["COS_PRO"].ToString());
                if (usarCostoRep)
                {
                    costo = Convert.ToDecimal(rstTemp.Rows[0]["COS_REP"].ToString());
                }
            }
            else
            {
                sCodUndBaseTemp = "";

                if (rw["EQV_UND"].ToString() != "0")
                {
                    costo = Convert.ToDecimal(rw["COS_PRO"].ToString()) / Convert.ToDecimal(rw["EQV_UND"].ToString());
                    if (usarCostoRep)
                    {
                        costo = Convert.ToDecimal(rw["COS_REP"].ToString()) / Convert.ToDecimal(rw["EQV_UND"].ToString());
                    }
                }
                else
                {
                    costo = Convert.ToDecimal(rw["COS_PRO"].ToString());
                    if (usarCostoRep)
                    {
                        costo = Convert.ToDecimal(rw["COS_REP"].ToString());
                    }
                }
            }

            // When the component is listed in a unit other than the base unit, the quantity is
            // multiplied by that unit's equivalence. 2 units of 12 per package with 3 packages
            // gives 6, then 72 base units.
            if (rw["COD_UND"].ToString() != sCodUndBaseTemp)
            {
                rstTemp = d.datatableBD("SELECT EQV_UND FROM tblUndCosPreArt WHERE COD_UND='" + rw["COD_UND"].ToString() + "' AND COD1_ART='" + rw["COD1_ART"].ToString() + "';");
                if (rstTemp.Rows.Count > 0)
                {
                    cCantidadArt = cCantidadArt * Convert.ToDecimal(rstTemp.Rows[0]["EQV_UND"].ToString());
                }
            }

            // The same article reached through several packages is merged into one row by adding
            // quantities. A new row records the currency (1 when COD_MON is empty), the base-unit
            // code, equivalence 1, and the warehouse code only if tblExiPorAlmacen has the article
            // in sCodAlmBase.
            iRenglon = dtBuscaIdRenglon(rstRenPaquetes, "COD1_ART", rw["COD1_ART"].ToString());
            if (iRenglon >= 0)
            {
                rstRenPaquetes.Rows[iRenglon]["CAN_ART"] = Convert.ToDecimal(rstRenPaquetes.Rows[iRenglon]["CAN_ART"].ToString()) + cCantidadArt;
            }
            else
            {
                iCodigoMoneda = 1;

                sCodigoMoneda = d.stringValor("SELECT COD_MON FROM tblCatArticulos WHERE COD1_ART='" + rw["COD1_ART"].ToString() + "';");

                if (sCodigoMoneda.Length > 0)
                {
                    iCodigoMoneda = Convert.ToInt32(sCodigoMoneda);
                }

                var nGralAlmacen = "";

                rstTemp = d.datatableBD("SELECT COD_ALM FROM tblExiPorAlmacen WHERE COD1_ART='" + rw["COD1_ART"].ToString() + "' AND (COD_ALM= '" + sCodAlmBase + "');");
                if (rstTemp.Rows.Count > 0)
                {
                    nGralAlmacen = rstTemp.Rows[0]["COD_ALM"].ToString();
                }

                rstRenPaquetes.Rows.Add(codPaq, rw["COD1_ART"].ToString(), cCantidadArt, sCodUndBaseTemp, 1, nGralAlmacen, costo, iCodigoMoneda);
            }
        }

        return ValidarArticulo;
    }

    /// <summary>
    /// Linear search comparing the column's text with registro. Returns the first matching index,
    /// or -1 when none matches.
    /// </summary>
    private int dtBuscaIdRenglon(DataTable tabla, string columna, string registro)
    {
        int Indice = -1;
        for (int i = 0; i < tabla.Rows.Count; i++)
        {
            if (tabla.Rows[i][columna].ToString() == registro)
            {
                Indice = i;
                break;
            }
        }

        return Indice;
    }

    /// <summary>
    /// Adds the signed quantity to both the article total and the warehouse row. Pass a negative
    /// value to remove stock, as Generatraspaso does.
    /// </summary>
    private void ActualizarExistencia(decimal cCantidadAgregadaEnUnidadBase, string sCod1Art, string sCodAlmPrincipal)
    {
        clsBaseDatos d = new clsBaseDatos();

        d.ejecuta("UPDATE tblCatArticulos SET EXI_ACT=EXI_ACT + " + cCantidadAgregadaEnUnidadBase + " WHERE COD1_ART='" + sCod1Art + "';");
        d.ejecuta("UPDATE tblExiPorAlmacen SET EXI_ALM=EXI_ALM + " + cCantidadAgregadaEnUnidadBase + " WHERE COD1_ART='" + sCod1Art + "' AND COD_ALM='" + sCodAlmPrincipal + "';");

    }

    /// <summary>
    /// Only when CFD_FACT is not "0": true if the article has any tblCostos layer in the warehouse
    /// with stock left and a non-empty NUM_PEDIM. The layer's movement type is not filtered.
    /// </summary>
    private bool ValidarCapasConPedimento(string sCodArticuloCapaPed, string sAlmacenBaseCapaPed)
    {
        clsBaseDatos d = new clsBaseDatos();
        bool bValidarCapas = false;
        string statementOrder;
        DataTable rstTemp = new DataTable();
        string sPedimento;

        sPedimento = d.stringValor("SELECT CFD_FACT FROM tblParametrosGenerales;");

        if (sPedimento != "0")
        {
            statementOrder = " AND (LENGTH(NUM_PEDIM)>0) ORDER BY LENGTH(NUM_PEDIM) DESC, FEC_MOV;";

            rstTemp = d.datatableBD("SELECT COD1_ART FROM tblCostos WHERE (COD1_ART='" + sCodArticuloCapaPed + "') AND (COD_ALM='" + sAlmacenBaseCapaPed + "') AND (EXI_ART>0)" + statementOrder + "");
            if (rstTemp.Rows.Count > 0)
            {
                bValidarCapas = true;
            }
            else
            {
                bValidarCapas = false;
            }
        }
        return bValidarCapas;
    }

    /// <summary>
    /// Draws cCantidadBaseSalida base units from the article's EALM layers in CodigoAlmacen,
    /// ordered by FEC_MOV then NUM_MOV. Each layer gives up the smaller of its EXI_ART and what is
    /// still owed. The layer's SAL_ART and EXI_ART are updated, a tblAdicionalCapas row links it to
    /// FolioDeSalida, and the quantity goes into rstArregloCapasTemp. If the layers hold less than
    /// requested the rest is left undrawn, and the caller compares the total drawn with the
    /// request.
    /// </summary>
    private void SalidaPromedioCapasTraspaso(ref DataTable rstArregloCapasTemp, string CodigoAlmacen, string FolioDeSalida, decimal cCantidadBaseSalida, string sCod1Art, bool bSalidaDeTraspaso = true, string sFolioEntradaOriginal = "")
    {
        clsBaseDatos d = new clsBaseDatos();

        int iNumeroDeMovimiento;
        bool bGrabarSalidaCapas = false;
        bool bManejaPedimento = false;
        string sReferenciaMov;
        decimal cEntradaArticulo;
        decimal cEqv;
        decimal cSalidaArticulo;
        decimal cCostoUnitarioCapa;
        DateTime dFechaCaducidadLote;
        DateTime dFechaPedimento;
        string sNumeroLote;
        string sNumPedimento;

        DataTable rstTemp = new DataTable();
        DataTable rstConsulta = new DataTable();

        DataTable rstTempCosto = new DataTable();
        rstTempCosto.Columns.Add("NUM_ES", typeof(int));

        bManejaPedimento = false;
        // With an original entry folio, that folio's layers are tried first. Without one, as in
        // Generatraspaso, all EALM layers with stock are taken.
        if (sFolioEntradaOriginal.Length > 0)
        {

            //Por el momento esto no pasa

            rstTemp = d.datatableBD("SELECT * FROM tblCostos WHERE (COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM' AND REF_MOV='" + sFolioEntradaOriginal + "' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_MOV,NUM_MOV;");
            // bManejaPedimento records that the original entry folio still had stock, which is the
            // condition for a second pass below.
            if (rstTemp.Rows.Count > 0)
            {
                bManejaPedimento = true;
            }
            else
            {
                rstTemp = d.datatableBD("SELECT * FROM tblCostos WHERE (COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_MOV,NUM_MOV;");
            }
        }
        else
        {
            rstTemp = d.datatableBD("SELECT * FROM tblCostos WHERE (COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_MOV,NUM_MOV;");
        }

        while (true)
        {
            if (rstTemp.Rows.Count > 0)
            {
                foreach (DataRow rw in rstTemp.Rows)
                {
                    cEntradaArticulo = (decimal)rw["EXI_ART"];
                    // Example: owing 40 against layers of 25 and 30 draws 25, then 15. Once
                    // nothing is owed, later layers give 0 and are skipped.
                    if (cCantidadBaseSalida >= cEntradaArticulo)
                    {
                        cSalidaArticulo = cEntradaArticulo;
                    }
                    else
                    {
                        cSalidaArticulo = cCantidadBaseSalida;
                    }

                    if (cSalidaArticulo > 0)
                    {
                        iNumeroDeMovimiento = Convert.ToInt32(rw["NUM_MOV"].ToString());
                        sReferenciaMov = rw["REF_MOV"].ToString();
                        cEqv = (decimal)rw["EQV_UND"];
                        cCostoUnitarioCapa = 0;
                        cCostoUnitarioCapa = (decimal)rw["COS_UNI"];
                        sNumeroLote = rw["NUM_LOT"].ToString() ?? "";
                        try
                        {
                            // A null or non-date value falls back to the current time, which is
                            // then written to tblAdicionalCapas.
                            dFechaCaducidadLote = (DateTime)rw["FEC_CAD"];
                        }
                        catch
                        {
                            dFechaCaducidadLote = DateTime.Now;
                        }
                        sNumPedimento = rw["NUM_PEDIM"].ToString() ?? "";
                        try
                        {
                            dFechaPedimento = (DateTime)rw["FEC_PEDIM"];
                        }
                        catch
                        {
                            dFechaPedimento = DateTime.Now;
                        }


                        //Obteniendo unidad base
                        rstConsulta = d.datatableBD("SELECT COD_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + sCod1Art + "' AND EQV_UND=1);");
                        if (rstConsulta.Rows.Count > 0)
                        {
                            sCodUndBase = rstConsulta.Rows[0]["COD_UND"].ToString();
                        }

                        //Actualizando en la capa de costo
                        d.ejecuta("UPDATE tblCostos SET SAL_ART=SAL_ART + " + cSalidaArticulo + ",EXI_ART=EXI_ART - " + cSalidaArticulo + " WHERE NUM_MOV=" + iNumeroDeMovimiento + ";");

                        //Consultando tabla maestra que almacenara nuevos renglones al desglosar por cada capa
                        bGrabarSalidaCapas = false;
                        // Existing rows are scanned for one to extend before a new row is added.
                        // With bSalidaDeTraspaso, only rows whose cost per base unit equals this
                        // layer's COS_UNI / EQV_UND are considered, and an EQV_UND of 0 throws
                        // DivideByZeroException here.
                        if (rstArregloCapasTemp.Rows.Count != 0)
                        {
                            foreach (DataRow arrCap in rstArregloCapasTemp.Rows)
                            {
                                decimal cCostoArreglo = (decimal)arrCap["COS_UNI"];
                                if (!bSalidaDeTraspaso || cCostoArreglo == (decimal)rw["COS_UNI"] / cEqv)
                                {
                                    if (arrCap["COD1_ART"].ToString() == sCod1Art && arrCap["TIP_CAM"] == rw["TIP_CAM"] && arrCap["COD_ALM"] == rw["COD_ALM"])
                                    {
                                        if ((arrCap["NUM_LOT"].ToString().Length > 0 || rw["NUM_LOT"].ToString().Length > 0) && (arrCap["NUM_PEDIM"].ToString().Length > 0 || rw["NUM_PEDIM"].ToString().Length > 0))
                                        {
                                            if (arrCap["NUM_LOT"].ToString() == rw["NUM_LOT"].ToString() && arrCap["FEC_CAD"] == rw["FEC_CAD"] && arrCap["NUM_PEDIM"] == rw["NUM_PEDIM"] && arrCap["FEC_PEDIM"] == rw["FEC_PEDIM"])
                                            {
                                                arrCap["CAN_ART"] = (decimal)arrCap["CAN_ART"] + cSalidaArticulo;
                                                bGrabarSalidaCapas = true;
                                                break;
                                            }
                                        }
                                    }
                                    else if (arrCap["NUM_LOT"].ToString().Length > 0 || rw["NUM_LOT"].ToString().Length > 0)
                                    {
                                        if (arrCap["NUM_LOT"].ToString() == rw["NUM_LOT"].ToString() && arrCap["FEC_CAD"] == rw["FEC_CAD"])
                                        {
                                            arrCap["CAN_ART"] = (decimal)arrCap["CAN_ART"] + cSalidaArticulo;
                                            bGrabarSalidaCapas = true;
                                            break;
                                        }
                                    }
                                    else if (arrCap["NUM_PEDIM"].ToString().Length > 0 || rw["NUM_PEDIM"].ToString().Length > 0)
                                    {
                                        if (arrCap["NUM_PEDIM"].ToString() == rw["NUM_PEDIM"].ToString() && arrCap["FEC_PEDIM"] == rw["FEC_PEDIM"])
                                        {
                                            arrCap["CAN_ART"] = (decimal)arrCap["CAN_ART"] + cSalidaArticulo;
                                            bGrabarSalidaCapas = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        arrCap["CAN_ART"] = (decimal)arrCap["CAN_ART"] + cSalidaArticulo;
                                        bGrabarSalidaCapas = true;
                                        break;
                                    }
                                }

                            }
                        }

                        // A new row stores the drawn quantity as CAN_ART and EXI_ART, the cost per
                        // base unit, the base-unit code found above, EQV_UND 1 and REG_LEIDO
                        // false, in the caller's column order.
                        if (!bGrabarSalidaCapas)
                            rstArregloCapasTemp.Rows.Add(rw["REF_MOV"].ToString(), rw["FEC_MOV"].ToString(), rw["COD1_ART"].ToString(),
                                                                    cSalidaArticulo, (decimal)rw["COS_UNI"] / cEqv, 0,
                                                                    cSalidaArticulo, rw["TIP_MOV"].ToString(), (decimal)rw["TIP_CAM"], Convert.ToInt32(rw["COD_MON"].ToString()),
                                                                     rw["COD_ALM"].ToString(), sCodUndBase, 1, rw["NUM_LOT"].ToString(), rw["FEC_CAD"].ToString(), rw["NUM_PEDIM"].ToString(), rw["FEC_PEDIM"].ToString(), false);

                        cCantidadBaseSalida = cCantidadBaseSalida - cSalidaArticulo;

                        DateTime xdFecMov = DateTime.Now;

                        // Links the entry layer, by NUM_MOV and reference, to the exit folio, with
                        // the quantity, the layer's unit cost and today's date. Dates are spliced
                        // as bare yyyyMMdd digits.
                        d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF,NUM_LOT,FEC_CAD,NUM_PEDIM,FEC_PEDIM) VALUES (" +
                                  +iNumeroDeMovimiento + ",'" + sReferenciaMov + "'," + cSalidaArticulo + ",'" + FolioDeSalida + "','" + sCod1Art + "'," + (xdFecMov.ToString("yyyyMMdd")) + "," + cCostoUnitarioCapa + ",'" +
                                  sNumeroLote + "'," + dFechaCaducidadLote.ToString("yyyyMMdd") + ",'" + sNumPedimento + "'," + dFechaPedimento.ToString("yyyyMMdd") + ");");

                        // Re-reading EXI_ART after the update catches layers that reached zero.
                        // Their NUM_MOV is collected, and they are deleted only after iteration
                        // ends.
                        rstConsulta = d.datatableBD("SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumeroDeMovimiento + ");");
                        if (rstConsulta.Rows.Count > 0 && Convert.ToDecimal(rstConsulta.Rows[0]["EXI_ART"].ToString()) <= 0)
                        {
                            rstTempCosto.Rows.Add(iNumeroDeMovimiento);
                        }
                    }
                }
            }

            // A second pass happens only when an original entry folio had layers and quantity is
            // still owed. Generatraspaso passes no such folio, so one pass is made.
            if (!(cCantidadBaseSalida > 0 && bManejaPedimento && sFolioEntradaOriginal.Length > 0))
                break;

            rstConsulta = d.datatableBD("SELECT * FROM tblCostos WHERE (COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM' AND REF_MOV<>'" + sFolioEntradaOriginal + "' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_MOV,NUM_MOV;");
            if (!(rstConsulta.Rows.Count > 0))
            {
                break;
            }
            sFolioEntradaOriginal = "";
        }
        //Eliminando mov de costo en 0
        foreach (DataRow rw in rstTempCosto.Rows)
        {
            d.ejecuta("DELETE FROM tblCostos WHERE (NUM_MOV=" + rw["NUM_ES"].ToString() + ");");
        }
    }

    /// <summary>
    /// Inserts one tblRenAlmacen row. Dates are spliced inside single quotes, so callers pass them
    /// unquoted. When sNumeroDeLote is empty, NUM_LOT is written as an empty string. Decimal values
    /// are spliced through ToString with the current culture.
    /// </summary>
    private void GrabarRenglonAlmacen(Int64 lNumMovimientoAlm, string sReferenciaMov, string sCodAlmPrincipal,
                                         string sCodAlmReferencia, string sCod1Articulo, decimal cCantidadArt,
                                         string sCodigoUnidad, decimal cCostoUnitario, string sCodigoUsuario, string sFolioGeneralMov,
                                         decimal cEquivalenciaArt, string sSucursalReferencia, decimal cTipoDeCambioArticulo,
                                         string sNumeroDeLote = "", string dFechaCaducidad = "1800-01-01", string NUM_PEDIM = "", string FEC_PEDIM = "1800-01-01")
    {

        clsBaseDatos d = new clsBaseDatos();

        if (sNumeroDeLote.Length > 0)
            d.ejecuta("INSERT INTO tblRenAlmacen (NUM_MOV,REF_MOV,COD_ALM,ALM_REF,COD1_ART,CAN_REN,COD_UND,COS_UNI,COD_USU,FOL_GRL,EQV_UND,SUC_REF,TC_ART,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" +
                    +lNumMovimientoAlm + ",'" + sReferenciaMov + "','" + sCodAlmPrincipal + "','" + sCodAlmReferencia + "','" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cCostoUnitario + ",'" + sCodigoUsuario + "','" + sFolioGeneralMov + "'," + cEquivalenciaArt + ",'" + sSucursalReferencia + "'," + cTipoDeCambioArticulo + ",'" + sNumeroDeLote + "','" + dFechaCaducidad + "','"
                    + NUM_PEDIM + "', '" + FEC_PEDIM + "');");
        else
            d.ejecuta("INSERT INTO tblRenAlmacen (NUM_MOV,REF_MOV,COD_ALM,ALM_REF,COD1_ART,CAN_REN,COD_UND,COS_UNI,COD_USU,FOL_GRL,EQV_UND,SUC_REF,TC_ART,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" +
                                +lNumMovimientoAlm + ",'" + sReferenciaMov + "','" + sCodAlmPrincipal + "','" + sCodAlmReferencia + "','" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cCostoUnitario + ",'" + sCodigoUsuario + "','" + sFolioGeneralMov + "'," + cEquivalenciaArt + ",'" + sSucursalReferencia + "'," + cTipoDeCambioArticulo + ",'','"
                               + dFechaCaducidad + "','" + NUM_PEDIM + "','" + FEC_PEDIM + "');");


    }

    /// <summary>
    /// Takes the first ten characters as dd/MM/yyyy and returns them as yyyyMMdd. Text shorter than
    /// ten characters, or with another order, throws.
    /// </summary>
    private string FechaCon(string fecha)
    {
        return DateTime.ParseExact(fecha.Substring(0, 10), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyyMMdd");
    }

    /// <summary>
    /// Draws cCantidadSalida from the given layer rows that match the lot, or else the pedimento.
    /// Each draw is recorded in tblAdicionalCapas, and the cost drawn is returned in cPEPSAcum.
    /// Rows with no stock are skipped, and the walk stops once the accumulated stock reaches the
    /// request. Matched rows are zeroed in memory, and CANT_USO records what was taken.
    /// </summary>
    private void AplicarSalidasLotesDevueltos(DataTable rstCapasDeCostos, string sReferenciaSalida, string dFechaDeSalida, string CodigoAlmacen, string sCod1Art, string sNumeroDeLote, decimal cCantidadSalida, ref decimal cPEPSAcum, string sPedimentoCapa = "")
    {
        clsBaseDatos d = new clsBaseDatos();

        decimal cCantidadSalidaArtSumaParcial = 0;
        decimal dblCapUnitario = 0;
        decimal cSalidaArticulo = 0;
        decimal dblEquivalencia = 0;
        string sReferencia = "";
        string sLote = "";
        string sPedimento = "";
        string dFechaDeRecepcion = "";
        string dFechaCaducidadLote = "";
        string sCadFiltroCapasArt;

        DataTable rstTempCosto = new DataTable();

        cPEPSAcum = 0;
        cCantidadSalidaArtSumaParcial = 0;
        cSalidaArticulo = 0;

        if (sNumeroDeLote.Length > 0)
        {
            sCadFiltroCapasArt = "COD1_ART,FEC_CAD,FEC_MOV,NUM_MOV";
        }
        else
        {
            sCadFiltroCapasArt = "COD1_ART,FEC_MOV,NUM_MOV";
        }

        if (sPedimentoCapa.Length > 0)
        {
            sCadFiltroCapasArt += ",NUM_PEDIM DESC";
        }

        rstCapasDeCostos.DefaultView.Sort = sCadFiltroCapasArt;

        foreach (DataRow rw in rstCapasDeCostos.Rows)
        {
            if (cCantidadSalidaArtSumaParcial >= cCantidadSalida)
            {
                break;
            }

            if (Convert.ToDecimal(rw["EXI_ART"].ToString()) <= 0)
            {
                continue;
            }

            sLote = rw["NUM_LOT"].ToString();
            sPedimento = rw["NUM_PEDIM"].ToString();
            if (String.IsNullOrEmpty(rw["FEC_CAD"].ToString()))
            {
                dFechaDeRecepcion = "18000101";
            }
            else
            {
                dFechaDeRecepcion = rw["FEC_PEDIM"].ToString();
            }

            if (String.IsNullOrEmpty(rw["FEC_PEDIM"].ToString()))
            {
                dFechaDeRecepcion = DateTime.Now.ToString("yyyyMMdd");
            }
            else
            {
                dFechaDeRecepcion = rw["FEC_CAD"].ToString();
            }

            dblEquivalencia = (decimal)rw["EQV_UND"];

            if (dblEquivalencia == 0)
            {
                dblEquivalencia = 1;
            }

            // Lot match. The accumulated stock decides how much of this row is taken: a request of
            // 10 against rows of 6 and 8 takes 6, then 10 - (14 - 8) = 4. For the partial row, a
            // copy of the layer is inserted with EXI_ART equal to the excess (here 4) and SAL_ART
            // equal to CAN_ART minus that excess.
            if (rw["COD1_ART"].ToString() == sCod1Art && rw["NUM_LOT"].ToString() == sNumeroDeLote && sNumeroDeLote.Length > 0)
            {
                sReferencia = rw["REF_MOV"].ToString();
                cCantidadSalidaArtSumaParcial = cCantidadSalidaArtSumaParcial + Convert.ToDecimal(rw["EXI_ART"].ToString());
                dblCapUnitario = Convert.ToDecimal(rw["COS_UNI"].ToString());
                if (cCantidadSalidaArtSumaParcial > cCantidadSalida)
                {
                    cSalidaArticulo = cCantidadSalida - (cCantidadSalidaArtSumaParcial - Convert.ToDecimal(rw["EXI_ART"].ToString()));
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT, REF_ENT, CAN_SAL, REF_SAL, COD1_ART, FEC_SAL, COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" + rw["NUM_MOV"].ToString() + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" + sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ", '" + sLote + "', '" + dFechaDeRecepcion + "', '" + sPedimento + "', '" + dFechaCaducidadLote + "');");
                    rstTempCosto = d.datatableBD("SELECT * FROM tblCostos WHERE NUM_MOV=" + rw["NUM_MOV"].ToString() + " AND REF_MOV='" + rw["REF_MOV"].ToString() + "' AND COD1_ART='" + rw["COD1_ART"].ToString() + "'");
                    if (rstTempCosto.Rows.Count > 0)
                    {
                        d.ejecuta("INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COS_UNI,SAL_ART,EXI_ART,COD_MON,TIP_CAM,TIP_MOV,COD_ALM,COD_UND,EQV_UND,NUM_LOT,FEC_CAD,NUM_MOV,NUM_PEDIM, FEC_PEDIM) VALUES ('" + rstTempCosto.Rows[0]["REF_MOV"].ToString() + "','" + GenerarFecha(rstTempCosto.Rows[0]["FEC_MOV"].ToString()) + "','" + rstTempCosto.Rows[0]["COD1_ART"].ToString() + "'," + rstTempCosto.Rows[0]["CAN_ART"].ToString() + "," + dblCapUnitario + "," + (Convert.ToDecimal(rstTempCosto.Rows[0]["CAN_ART"].ToString()) - (cCantidadSalidaArtSumaParcial - cCantidadSalida)) + "," + (cCantidadSalidaArtSumaParcial - cCantidadSalida) + "," + rstTempCosto.Rows[0]["COD_MON"].ToString() + "," + rstTempCosto.Rows[0]["TIP_CAM"].ToString() + ",'" + rstTempCosto.Rows[0]["TIP_MOV"].ToString() + "','" + rstTempCosto.Rows[0]["COD_ALM"].ToString() + "','" + rstTempCosto.Rows[0]["COD_UND"].ToString() + "'," + rstTempCosto.Rows[0]["EQV_UND"].ToString() + ", '" + sLote + "', '" + dFechaDeRecepcion + "'," + rstTempCosto.Rows[0]["NUM_MOV"].ToString() + ", '" + sPedimento + "', '" + dFechaCaducidadLote + "')");

                    }
                }
                else
                {
                    cSalidaArticulo = Convert.ToDecimal(rw["EXI_ART"].ToString());
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF,NUM_LOT,FEC_CAD,NUM_PEDIM,FEC_PEDIM) VALUES (" + rw["NUM_MOV"].ToString() + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" + sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ",'" + sLote + "','" + dFechaDeRecepcion + "','" + sPedimento + "','" + dFechaCaducidadLote + "');");
                }

                rw["EXI_ART"] = 0; rw["CANT_USO"] = cSalidaArticulo;
                // cPEPSAcum adds cost per base unit times quantity: COS_UNI 24 with EQV_UND 12 and
                // 4 taken adds 8.
                cPEPSAcum = cPEPSAcum + ((dblCapUnitario / dblEquivalencia) * cSalidaArticulo);
            }
            else if (rw["COD1_ART"].ToString() == sCod1Art && sPedimento == sPedimentoCapa && sPedimentoCapa.Length > 0)
            {
                // Pedimento match, reached when the lot test fails. The split works as for lots,
                // with dates passed through GenerarFecha.
                sReferencia = rw["REF_MOV"].ToString();
                cCantidadSalidaArtSumaParcial = cCantidadSalidaArtSumaParcial + Convert.ToDecimal(rw["EXI_ART"].ToString());
                dblCapUnitario = Convert.ToDecimal(rw["COS_UNI"].ToString());
                if (cCantidadSalidaArtSumaParcial > cCantidadSalida)
                {
                    cSalidaArticulo = cCantidadSalida - (cCantidadSalidaArtSumaParcial - Convert.ToDecimal(rw["EXI_ART"].ToString()));
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF,NUM_LOT,FEC_CAD,NUM_PEDIM,FEC_PEDIM) VALUES (" + rw["NUM_MOV"] + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" + sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ",'" + sLote + "',"
                              + GenerarFecha(dFechaDeRecepcion) + ",'" + sPedimento + "'," + GenerarFecha(dFechaCaducidadLote) + ");");

                    rstTempCosto = d.datatableBD("SELECT * FROM tblCostos WHERE NUM_MOV=" + rw["NUM_MOV"] + " AND REF_MOV='" + rw["REF_MOV"] + "' AND COD1_ART='" + rw["COD1_ART"] + "'");
                    if (rstTempCosto.Rows.Count > 0)
                    {
                        d.ejecuta("INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COS_UNI,SAL_ART,EXI_ART,COD_MON,TIP_CAM,TIP_MOV,COD_ALM,COD_UND,EQV_UND,NUM_LOT,FEC_CAD,NUM_MOV,NUM_PEDIM,FEC_PEDIM) VALUES ('" + rstTempCosto.Rows[0]["REF_MOV"] + "','" +
                                   GenerarFecha(rstTempCosto.Rows[0]["FEC_MOV"].ToString()) + "','" + rstTempCosto.Rows[0]["COD1_ART"] + "'," + rstTempCosto.Rows[0]["CAN_ART"] + "," + dblCapUnitario + "," + (Convert.ToDecimal(rstTempCosto.Rows[0]["CAN_ART"].ToString()) - (cCantidadSalidaArtSumaParcial - cCantidadSalida)) + "," +
                                   (cCantidadSalidaArtSumaParcial - cCantidadSalida) + "," + rstTempCosto.Rows[0]["COD_MON"] + "," + rstTempCosto.Rows[0]["TIP_CAM"] + ",'" + rstTempCosto.Rows[0]["TIP_MOV"] + "','" + rstTempCosto.Rows[0]["COD_ALM"] + "','" + rstTempCosto.Rows[0]["COD_UND"] + "'," +
                                   rstTempCosto.Rows[0]["EQV_UND"] + ",'" + sLote + "'," + GenerarFecha(dFechaDeRecepcion) + "," + rstTempCosto.Rows[0]["NUM_MOV"] + ",'" + sPedimento + "'," + GenerarFecha(dFechaCaducidadLote) + ");");
                    }
                }
                else
                {
                    cSalidaArticulo = Convert.ToDecimal(rw["EXI_ART"].ToString());
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" + rw["NUM_MOV"].ToString() + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" +
                                      sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ", '" + sLote + "'," + GenerarFecha(dFechaDeRecepcion) + ",'" + sPedimento + "'," +
                                      GenerarFecha(dFechaCaducidadLote) + ");");
                }
                rw["EXI_ART"] = 0; rw["CANT_USO"] = cSalidaArticulo;
                cPEPSAcum = cPEPSAcum + ((dblCapUnitario / dblEquivalencia) * cSalidaArticulo);
            }
            else if (sPedimentoCapa.Length == 0 && sNumeroDeLote.Length == 0 && rw["EXI_ART"].ToString() == sCod1Art && cCantidadSalida == Convert.ToDecimal(rw["SAL_ART"].ToString()) * Convert.ToDecimal(rw["EQV_UND"].ToString()))
            {
                sReferencia = rw["REF_MOV"].ToString();
                cCantidadSalidaArtSumaParcial = cCantidadSalidaArtSumaParcial + Convert.ToDecimal(rw["EXI_ART"].ToString());
                dblCapUnitario = Convert.ToDecimal(rw["COS_UNI"].ToString());
                if (cCantidadSalidaArtSumaParcial > cCantidadSalida)
                {
                    cSalidaArticulo = cCantidadSalida - (cCantidadSalidaArtSumaParcial - Convert.ToDecimal(rw["EXI_ART"].ToString()));
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF,NUM_LOT,FEC_CAD,NUM_PEDIM,FEC_PEDIM) VALUES (" + rw["NUM_MOV"].ToString() + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" + sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ",'" + sLote + "',"
                              + GenerarFecha(dFechaDeRecepcion) + ",'" + sPedimento + "'," + GenerarFecha(dFechaCaducidadLote) + ");");
                    //Actualizando costo
                    rstTempCosto = d.datatableBD("SELECT * FROM tblCostos WHERE NUM_MOV=" + rw["NUM_MOV"].ToString() + " AND REF_MOV='" + rw["REF_MOV"].ToString() + "' AND COD1_ART='" + rw["COD1_ART"].ToString() + "'");
                    if (rstTempCosto.Rows.Count > 0)
                    {
                        d.ejecuta("INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COS_UNI,SAL_ART,EXI_ART,COD_MON,TIP_CAM,TIP_MOV,COD_ALM,COD_UND,EQV_UND,NUM_LOT,FEC_CAD,NUM_MOV,NUM_PEDIM,FEC_PEDIM) VALUES ('" + rstTempCosto.Rows[0]["REF_MOV"] + "','" +
                                   GenerarFecha(rstTempCosto.Rows[0]["FEC_MOV"].ToString()) + "','" + rstTempCosto.Rows[0]["COD1_ART"].ToString() + "'," + rstTempCosto.Rows[0]["CAN_ART"].ToString() + "," + dblCapUnitario + "," + (Convert.ToDecimal(rstTempCosto.Rows[0]["CAN_ART"].ToString()) - (cCantidadSalidaArtSumaParcial - cCantidadSalida)) + "," +
                                   (cCantidadSalidaArtSumaParcial - cCantidadSalida) + "," + rstTempCosto.Rows[0]["COD_MON"].ToString() + "," + rstTempCosto.Rows[0]["TIP_CAM"].ToString() + ",'" + rstTempCosto.Rows[0]["TIP_MOV"].ToString() + "','" + rstTempCosto.Rows[0]["COD_ALM"].ToString() + "','" + rstTempCosto.Rows[0]["COD_UND"].ToString() + "'," +
                                   rstTempCosto.Rows[0]["EQV_UND"].ToString() + ",'" + sLote + "'," + GenerarFecha(dFechaDeRecepcion) + "," + rstTempCosto.Rows[0]["NUM_MOV"].ToString() + ",'" + sPedimento + "'," + GenerarFecha(dFechaCaducidadLote) + ");");
                    }
                }
                else
                {
                    cSalidaArticulo = Convert.ToDecimal(rw["EXI_ART"].ToString());
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" + rw["NUM_MOV"].ToString() + ",'" + sReferencia + "'," + cSalidaArticulo + ",'" +
                                      sReferenciaSalida + "','" + sCod1Art + "'," + GenerarFecha(dFechaDeSalida) + "," + dblCapUnitario + ", '" + sLote + "'," + GenerarFecha(dFechaDeRecepcion) + ",'"
                                      + sPedimento + "'," + GenerarFecha(dFechaCaducidadLote) + ");");
                }

                rw["EXI_ART"] = 0;
                rw["CANT_USO"] = (cSalidaArticulo / dblEquivalencia);
                cPEPSAcum = cPEPSAcum + ((dblCapUnitario / dblEquivalencia) * cSalidaArticulo);

            }
        }
    }

    /// <summary>
    /// Wraps the text in single quotes so callers can splice it into SQL as a literal.
    /// </summary>
    private string GenerarFecha(string fecha)
    {
        return "'" + fecha + "'";
    }

    /// <summary>
    /// Draws cCantidadSalida base units from EALM layers ordered by FEC_CAD, FEC_MOV, NUM_MOV, so
    /// the earliest expiry goes first. cCosPEPS is added to, not reset. sArregloCapas returns one
    /// row per layer drawn, with seven columns: quantity, lot, expiry, iNumeroDePartida, pedimento,
    /// pedimento date and cost per base unit. This is the layout Generatraspaso reads from
    /// arrCapasPEPS. Emptied layers are deleted at the end.
    /// </summary>
    private void SalidaPromedioLote(string CodigoAlmacen, string FolioDeSalida, string sCod1Art, decimal cCantidadSalida,
                                    ref decimal cCosPEPS, ref string[,] sArregloCapas, ref long iTotalCapasLote, int iNumeroDePartida)
    {
        clsBaseDatos d = new clsBaseDatos();

        Int64 iNumeroDeMovimiento = 0;
        int iCantEntradasCapasLote = 0;
        decimal cEntradaArticulo = 0;
        string sReferenciaMov = "";
        string sNumeroLote = "";
        string sFechaCaducidadLote = "";
        decimal cEqv = 0;
        decimal cCantidadPendiente = 0;
        decimal cSalidaArticulo = 0;
        decimal cCosUnit = 0;
        decimal cCostoUnitario = 0;
        string fecha_entrada = "";
        string num_pedimento_entrada = "";
        string fechaPedimento_entrada = "";


        DataTable rstEntradas = new DataTable();
        DataTable rstCapas = new DataTable();


        DataTable rstTempCosto = new DataTable();
        rstTempCosto.Columns.Add("NUM_ES", typeof(Int64));

        // Working buffer of 9999 rows; drawing from more layers than that throws
        // IndexOutOfRangeException.
        string[,] arrCapasLote = new string[9999, 7];

        rstEntradas = d.datatableBD("SELECT NUM_MOV,EXI_ART,COS_UNI,REF_MOV,EQV_UND, NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM  FROM tblCostos WHERE (COD1_ART='" + sCod1Art
                                    + "' AND TIP_MOV='EALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_CAD,FEC_MOV,NUM_MOV;");

        foreach (DataRow rw in rstEntradas.Rows)
        {
            iNumeroDeMovimiento = Convert.ToInt64(rw["NUM_MOV"].ToString());
            cEntradaArticulo = Convert.ToDecimal(rw["EXI_ART"].ToString());
            sReferenciaMov = rw["REF_MOV"].ToString();
            cEqv = Convert.ToDecimal(rw["EQV_UND"].ToString());
            cCosUnit = Convert.ToDecimal(rw["COS_UNI"].ToString());
            cCostoUnitario = 0;
            cCostoUnitario = Convert.ToDecimal(rw["COS_UNI"].ToString());
            sNumeroLote = rw["NUM_LOT"].ToString();
            // Expiry and pedimento dates pass through FechaCon, so they must be dd/MM/yyyy text of
            // at least ten characters.
            sFechaCaducidadLote = rw["FEC_CAD"] == null ? DateTime.Now.ToString("yyyyMMdd") : FechaCon(rw["FEC_CAD"].ToString());
            num_pedimento_entrada = rw["NUM_PEDIM"].ToString() ?? "";
            fechaPedimento_entrada = rw["FEC_PEDIM"] == null ? DateTime.Now.ToString("yyyyMMdd") : FechaCon(rw["FEC_PEDIM"].ToString());

            if (cCantidadSalida > 0)
            {
                cCantidadPendiente = cCantidadSalida;
                // Example: 10 owed against a layer of 6 takes 6 and leaves 4. The next layer gives
                // 4, the amount owed reaches 0, and later layers are skipped.
                if (cCantidadPendiente >= cEntradaArticulo)
                {
                    cSalidaArticulo = cEntradaArticulo;
                    cCantidadSalida = cCantidadSalida - cEntradaArticulo;
                    cEntradaArticulo = 0;
                }
                else
                {
                    cSalidaArticulo = cCantidadPendiente;
                    cEntradaArticulo = 0;
                    cCantidadSalida = 0;
                }

                // Cost is per base unit of the layer: COS_UNI 24 in a layer of 12, drawing 5, adds
                // 10.
                cCosPEPS = cCosPEPS + (cSalidaArticulo * (cCosUnit / cEqv));
                arrCapasLote[iCantEntradasCapasLote, 0] = cSalidaArticulo.ToString();
                arrCapasLote[iCantEntradasCapasLote, 1] = sNumeroLote;
                arrCapasLote[iCantEntradasCapasLote, 2] = sFechaCaducidadLote;
                arrCapasLote[iCantEntradasCapasLote, 3] = iNumeroDePartida.ToString();
                arrCapasLote[iCantEntradasCapasLote, 4] = num_pedimento_entrada;
                arrCapasLote[iCantEntradasCapasLote, 5] = fechaPedimento_entrada;
                arrCapasLote[iCantEntradasCapasLote, 6] = (cCostoUnitario / cEqv).ToString();
                iTotalCapasLote = iCantEntradasCapasLote;

                fecha_entrada = (DateTime.Now.ToString("yyyyMMdd"));
                // FEC_SAL in tblAdicionalCapas is the exit header's FEC_MOV converted by FechaCon,
                // or today when that header is not found.
                rstCapas = d.datatableBD("SELECT FEC_MOV FROM tblGralAlmacen WHERE(REF_MOV = '" + FolioDeSalida + "');");
                if (rstCapas.Rows.Count > 0)
                {
                    fecha_entrada = FechaCon(rstCapas.Rows[0]["FEC_MOV"].ToString());
                }
                d.ejecuta("UPDATE tblCostos SET SAL_ART=SAL_ART + " + cSalidaArticulo + ",EXI_ART=EXI_ART - " + cSalidaArticulo + " WHERE NUM_MOV=" + iNumeroDeMovimiento + ";");

                DateTime d_fech_cad;
                DateTime d_fech_ped;
                DateTime.TryParse(rw["FEC_CAD"].ToString().Substring(0, 10), out d_fech_cad);
                DateTime.TryParse(rw["FEC_PEDIM"].ToString().Substring(0, 10), out d_fech_ped);


                d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" + iNumeroDeMovimiento + ",'" + sReferenciaMov + "'," + cSalidaArticulo + ",'" + FolioDeSalida + "','" + sCod1Art + "'," + GenerarFecha(fecha_entrada) + "," + cCostoUnitario + ", '" + rw["NUM_LOT"].ToString() + "', '" +
                                  d_fech_cad.ToString("yyyy-MM-dd") + "', '" + rw["NUM_PEDIM"].ToString() + "', '" + d_fech_ped.ToString("yyyy-MM-dd") + "');");
                rstCapas = d.datatableBD("SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumeroDeMovimiento + ");");
                if (rstCapas.Rows.Count > 0 && Convert.ToDecimal(rstCapas.Rows[0]["EXI_ART"].ToString()) <= 0)
                {
                    rstTempCosto.Rows.Add(iNumeroDeMovimiento);
                }
                iCantEntradasCapasLote = iCantEntradasCapasLote + 1;
            }
        }

        // The returned array is trimmed to the layers actually drawn. With none drawn it has zero
        // rows and iTotalCapasLote is 0.
        iTotalCapasLote = iCantEntradasCapasLote;
        sArregloCapas = new string[iCantEntradasCapasLote, 7];

        for (int s = 0; s < iTotalCapasLote; s++)
        {
            sArregloCapas[s, 0] = arrCapasLote[s, 0];
            sArregloCapas[s, 1] = arrCapasLote[s, 1];
            sArregloCapas[s, 2] = arrCapasLote[s, 2];
            sArregloCapas[s, 3] = arrCapasLote[s, 3];
            sArregloCapas[s, 4] = arrCapasLote[s, 4];
            sArregloCapas[s, 5] = arrCapasLote[s, 5];
            sArregloCapas[s, 6] = arrCapasLote[s, 6];

        }

        foreach (DataRow rw in rstTempCosto.Rows)
        {
            d.ejecuta("DELETE FROM tblCostos WHERE (NUM_MOV=" + rw["NUM_ES"].ToString() + ");");
        }
    }

    /// <summary>
    /// Inserts one tblCostos layer. sFechaMov is spliced bare, so callers pass quoted text or
    /// yyyyMMdd digits; NUM_LOT, FEC_CAD, NUM_PEDIM and FEC_PEDIM are spliced inside quotes.
    /// FEC_PEDIM takes FechaPedim, or the movement date when FechaPedim is empty. EALM layers are
    /// later drawn by the Salida methods, and SALM layers with EXI_ART above 0 are settled by
    /// AplicarSalidasNET.
    /// </summary>
    private void GrabarCapaDeCostos(string sReferenciaMov, string sFechaMov, string sTipoDeMovimiento, string sCod1Articulo, decimal cCantidadArt,
                                         string sCodigoUnidad, decimal cEquivalenciaArt, decimal cCostoUnitario, int iCodMonedaMov, decimal cTipoDeCambioArticulo,
                                         string sCodAlmPrincipal, decimal cSalidaArticulo, decimal cExistenciaCapa,
                                         string sNumeroDeLote = "", string dFechaCaducidad = "18000101", string sNumeroDePedimento = "", string FechaPedim = "")
    {
        string sFecha;
        if (FechaPedim.Length == 0)
        {
            sFecha = sFechaMov;
        }
        else
        {
            sFecha = FechaPedim;
        }
        clsBaseDatos d = new clsBaseDatos();
        string sSentencia = "";
        if (sNumeroDeLote.Length > 0)
            sSentencia = "INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COD_UND,EQV_UND,COS_UNI,COD_MON,TIP_CAM,COD_ALM,SAL_ART,EXI_ART,TIP_MOV,NUM_LOT,FEC_CAD,NUM_PEDIM, FEC_PEDIM) VALUES ('" + sReferenciaMov +
                "'," + sFechaMov + ",'" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cEquivalenciaArt + "," +
                cCostoUnitario + "," + iCodMonedaMov + "," + cTipoDeCambioArticulo + ",'" + sCodAlmPrincipal + "'," +
                cSalidaArticulo + "," + cExistenciaCapa + ",'" + sTipoDeMovimiento + "','" + sNumeroDeLote + "','" + dFechaCaducidad + "','" + sNumeroDePedimento + "','" + sFecha + "');";
        else
            sSentencia = "INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COD_UND,EQV_UND,COS_UNI,COD_MON,TIP_CAM,COD_ALM,SAL_ART,EXI_ART,TIP_MOV,NUM_LOT,FEC_CAD,NUM_PEDIM, FEC_PEDIM) VALUES ('" + sReferenciaMov +
                "'," + sFechaMov + ",'" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cEquivalenciaArt + "," +
                cCostoUnitario + "," + iCodMonedaMov + "," + cTipoDeCambioArticulo + ",'" + sCodAlmPrincipal + "'," +
                cSalidaArticulo + "," + cExistenciaCapa + ",'" + sTipoDeMovimiento + "','','"
                + dFechaCaducidad + "','" + sNumeroDePedimento + "','" + sFecha + "');";

        d.ejecuta(sSentencia);
    }

    /// <summary>
    /// Settles the layers stored under FolioDeSalida for this article against the warehouse's EALM
    /// layers, oldest first. For each entry layer the exit layers are re-read, so amounts already
    /// settled are seen. The smaller of the exit's and the entry's EXI_ART is taken from both,
    /// linked in tblAdicionalCapas, and added to cCosPEPS at the entry's cost per base unit.
    /// Example: an exit of 10 against entries of 6 and 8 takes 6, then 4.
    /// </summary>
    private void SalidaPromedioNET(string CodigoAlmacen, string FolioDeSalida, ref decimal cCosPEPS, string sCod1Art)
    {
        clsBaseDatos d = new clsBaseDatos();
        long iNumeroDeMovimiento = 0;
        decimal cEntradaArticulo = 0;
        string sReferenciaMov = "";
        decimal dblEquivalencia = 0;
        decimal cSalidaArticulo;
        decimal cSalidaArticuloTemporal;
        decimal cSalidaPrimeraEntrada = 0;
        decimal dblCapUnitario = 0;
        string fecha_entrada = "";

        DataTable rstTemp = new DataTable();
        DataTable rstTemp2 = new DataTable();
        DataTable rstCapas = new DataTable();

        DataTable rstTempCosto = new DataTable();
        rstTempCosto.Columns.Add("NUM_ES", typeof(Int64));

        rstTemp = d.datatableBD("SELECT NUM_MOV,EXI_ART,COS_UNI,REF_MOV,EQV_UND FROM tblCostos WHERE (COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0) ORDER BY FEC_MOV,NUM_MOV;");

        foreach (DataRow rw in rstTemp.Rows)
        {
            iNumeroDeMovimiento = Convert.ToInt64(rw["NUM_MOV"].ToString());
            cEntradaArticulo = Convert.ToDecimal(rw["EXI_ART"].ToString());
            sReferenciaMov = rw["REF_MOV"].ToString();
            dblEquivalencia = Convert.ToDecimal(rw["EQV_UND"].ToString());
            dblCapUnitario = Convert.ToDecimal(rw["COS_UNI"].ToString());
            cSalidaPrimeraEntrada = 0;
            cSalidaPrimeraEntrada = Convert.ToDecimal(rw["COS_UNI"].ToString());

            rstTemp2 = d.datatableBD("SELECT NUM_MOV,EXI_ART,COS_UNI,EQV_UND, NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM  FROM tblCostos WHERE (REF_MOV='" + FolioDeSalida + "' AND COD1_ART='" + sCod1Art + "');");

            foreach (DataRow rw2 in rstTemp2.Rows)
            {
                DateTime d_fech_cad;
                DateTime d_fech_ped;
                DateTime.TryParse(rw2["FEC_CAD"].ToString().Substring(0, 10), out d_fech_cad);
                DateTime.TryParse(rw2["FEC_PEDIM"].ToString().Substring(0, 10), out d_fech_ped);

                if (Convert.ToDecimal(rw2["EXI_ART"].ToString()) > 0)
                {
                    cSalidaArticuloTemporal = Convert.ToDecimal(rw2["EXI_ART"].ToString());
                    if (cSalidaArticuloTemporal >= cEntradaArticulo)
                    {
                        cSalidaArticulo = cEntradaArticulo;
                        cEntradaArticulo = 0;
                    }
                    else
                    {
                        cSalidaArticulo = cSalidaArticuloTemporal;
                        cEntradaArticulo = 0;
                    }
                    cCosPEPS = cCosPEPS + cSalidaArticulo * (cSalidaPrimeraEntrada / dblEquivalencia);


                    fecha_entrada = (DateTime.Now.ToString("yyyyMMdd"));
                    rstCapas = d.datatableBD("SELECT FEC_MOV FROM tblGralAlmacen WHERE(REF_MOV = '" + FolioDeSalida + "');");
                    if (rstCapas.Rows.Count > 0)
                    {
                        // FEC_SAL is the exit header's FEC_MOV, parsed from its first ten
                        // characters with the current culture, or today when the header is
                        // missing.
                        fecha_entrada = Convert.ToDateTime(rstCapas.Rows[0]["FEC_MOV"].ToString().Substring(0, 10)).ToString("yyyyMMdd");
                    }
                    d.ejecuta("UPDATE tblCostos SET SAL_ART=SAL_ART + " + cSalidaArticulo + ",EXI_ART=EXI_ART - " + cSalidaArticulo + " WHERE NUM_MOV=" + iNumeroDeMovimiento + ";");
                    d.ejecuta("INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" +
                               iNumeroDeMovimiento + ",'" + (sReferenciaMov) + "'," + cSalidaArticulo + ",'" + FolioDeSalida + "','" + sCod1Art + "'," + GenerarFecha(fecha_entrada) + "," + dblCapUnitario + ", '" + rw2["NUM_LOT"].ToString() + "', '" +
                              d_fech_cad.ToString("yyyy-MM-dd") + "', '" + rw2["NUM_PEDIM"].ToString() + "', '" + d_fech_ped.ToString("yyyy-MM-dd") + "');");
                    rstCapas = d.datatableBD("SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumeroDeMovimiento + ");");
                    if (rstCapas.Rows.Count > 0 && Convert.ToDecimal(rstCapas.Rows[0]["EXI_ART"].ToString()) <= 0)
                    {
                        rstTempCosto.Rows.Add(iNumeroDeMovimiento);
                    }

                    // The same quantity is then taken from the exit layer, so entry and exit drop
                    // together and the emptied one is queued for deletion.
                    iNumeroDeMovimiento = Convert.ToInt64(rw2["NUM_MOV"].ToString());

                    d.ejecuta("UPDATE tblCostos SET SAL_ART=SAL_ART + " + cSalidaArticulo + ",EXI_ART=EXI_ART - " + cSalidaArticulo + " WHERE NUM_MOV=" +
                           iNumeroDeMovimiento + ";");

                    rstCapas = d.datatableBD("SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumeroDeMovimiento + ");");
                    if (rstCapas.Rows.Count > 0 && Convert.ToDecimal(rstCapas.Rows[0]["EXI_ART"].ToString()) <= 0)
                    {
                        rstTempCosto.Rows.Add(iNumeroDeMovimiento);
                    }
                }
            }
        }

        foreach (DataRow rw in rstTempCosto.Rows)
        {
            d.ejecuta("DELETE FROM tblCostos WHERE (NUM_MOV=" + rw["NUM_ES"].ToString() + ");");

        }
    }

    /// <summary>
    /// Settles every pending SALM layer of the article in CodigoAlmacen (EXI_ART above 0) against
    /// EALM layers in the same order, expiry first when bArticuloCaduca. Each pairing takes the
    /// smaller of what the exit still owes and the entry's stock from both layers, and records it
    /// in tblAdicionalCapas at the entry's COS_UNI. Example: an exit owing 15 against entries of 10
    /// and 8 takes 10, then 5, leaving 3 in the second entry.
    /// </summary>
    private static void AplicarSalidasNET(string CodigoAlmacen, string sCod1Art, bool bArticuloCaduca = false)
    {
        clsBaseDatos d = new clsBaseDatos();
        string sReferenciaEntrada = "";
        string sReferenciaSalida = "";
        string sSQLSalidas = "";
        string sOrderSQLSalidas = "";
        bool bPuedeRestar = false;
        decimal cExistenciaSalida = 0;
        decimal cExistenciaEntrada = 0;
        int iNumMovEntrada = 0;
        int iNumMovSalida = 0;
        DataTable rstSalidas = new DataTable();
        DataTable rstEntradas = new DataTable();
        DataTable rstTemp = new DataTable();
        DataTable rstTempCosto = new DataTable();
        decimal dblCostoUnitario = 0;
        string fecha_entrada = "";

        string num_lote_entrada;
        string fecha_caducidad_entrada;
        string pedimento_entrada;
        string fechaPedimento_entrada;

        rstTempCosto.Columns.Add("NUM_ES", typeof(string));

        sSQLSalidas = "SELECT REF_MOV,COD1_ART,CAN_ART,SAL_ART,EXI_ART,NUM_MOV,EQV_UND,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM FROM tblCostos WHERE ((COD1_ART='" + sCod1Art
                            + "') AND (TIP_MOV='SALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0))";

        if (bArticuloCaduca)
        {
            sOrderSQLSalidas = "FEC_CAD,";
        }
        sOrderSQLSalidas = " ORDER BY " + sOrderSQLSalidas + "FEC_MOV,NUM_MOV;";
        sSQLSalidas += sOrderSQLSalidas;

        bPuedeRestar = true;
        rstSalidas = d.datatableBD(sSQLSalidas);
        string sSQLEntradas2 = "";
        string sSQL;
        foreach (DataRow rs in rstSalidas.Rows)
        {
            if (bPuedeRestar)
            {
                sReferenciaSalida = rs["REF_MOV"].ToString();
                iNumMovSalida = Convert.ToInt32(rs["NUM_MOV"].ToString());
                cExistenciaEntrada = Convert.ToDecimal(rs["EXI_ART"].ToString());
                cExistenciaSalida = cExistenciaEntrada;
                //'Buscando PEPS
                sSQLEntradas2 = "SELECT NUM_MOV,EXI_ART,REF_MOV,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM FROM tblCostos WHERE ((COD1_ART='" + sCod1Art + "') AND TIP_MOV='EALM' AND COD_ALM='" + CodigoAlmacen + "' AND EXI_ART>0)" +
                               sOrderSQLSalidas;

                // Entry layers are re-queried for each exit, so stock consumed by earlier exits is
                // not offered again.
                rstEntradas = d.datatableBD(sSQLEntradas2);
                foreach (DataRow r in rstEntradas.Rows)
                {

                    if (cExistenciaSalida > 0)
                    {
                        if (Convert.ToDecimal(r["EXI_ART"].ToString()) > 0)
                        {
                            // The amount for this pairing starts as what the exit still owes and
                            // is capped at the entry's stock.
                            if (cExistenciaEntrada > Convert.ToDecimal(r["EXI_ART"].ToString()))
                            {
                                cExistenciaEntrada = Convert.ToDecimal(r["EXI_ART"].ToString());
                            }

                            dblCostoUnitario = 0;
                            fecha_entrada = (DateTime.Now.ToString("yyyy-MM-dd"));
                            sReferenciaEntrada = r["REF_MOV"].ToString();
                            iNumMovEntrada = Convert.ToInt32(r["NUM_MOV"].ToString());
                            sSQL = "SELECT COS_UNI FROM tblCostos WHERE (NUM_MOV=" + iNumMovEntrada + " AND COD1_ART='" + sCod1Art + "');";

                            rstTemp = d.datatableBD(sSQL);
                            if (rstTemp.Rows.Count > 0)
                            {
                                dblCostoUnitario = Convert.ToDecimal(rstTemp.Rows[0]["COS_UNI"].ToString());
                            }

                            //Obteniendo la fecha del movimiento para alimentarlo en la capa
                            sSQL = "SELECT FEC_MOV FROM tblGralAlmacen WHERE (REF_MOV='" + sReferenciaSalida + "');";

                            rstTemp = d.datatableBD(sSQL);
                            if (rstTemp.Rows.Count > 0)
                            {
                                // FEC_MOV is read as dd/MM/yyyy text and rebuilt as yyyy-MM-dd.
                                // The lot and pedimento dates below are rebuilt the same way and
                                // need at least ten characters.
                                fecha_entrada = rstTemp.Rows[0]["FEC_MOV"].ToString().Substring(6, 4) + "-" +
                                                rstTemp.Rows[0]["FEC_MOV"].ToString().Substring(3, 2) + "-" +
                                                rstTemp.Rows[0]["FEC_MOV"].ToString().Substring(0, 2);
                            }

                            //Actualizando costo de capa de salida
                            sSQL = "UPDATE tblCostos SET SAL_ART=SAL_ART + " + cExistenciaEntrada + ",EXI_ART=EXI_ART - " + cExistenciaEntrada + " WHERE NUM_MOV=" + iNumMovSalida + ";";
                            // The exit layer's owed quantity drops first; the matching entry layer
                            // is reduced by the same amount after the link row is written.
                            d.ejecuta(sSQL);
                            //Actualizando lote y fecha
                            num_lote_entrada = r["NUM_LOT"].ToString();
                            fecha_caducidad_entrada = r["FEC_CAD"].ToString().Substring(6, 4) +
                                                     "-" + r["FEC_CAD"].ToString().Substring(3, 2) +
                                                     "-" + r["FEC_CAD"].ToString().Substring(0, 2);
                            pedimento_entrada = r["NUM_PEDIM"].ToString();
                            fechaPedimento_entrada = r["FEC_PEDIM"].ToString().Substring(6, 4) +
                                                     "-" + r["FEC_PEDIM"].ToString().Substring(3, 2) +
                                                     "-" + r["FEC_PEDIM"].ToString().Substring(0, 2);
                            //Actualizando costo de capa de entrada

                            sSQL = "INSERT INTO tblAdicionalCapas (NUM_ENT,REF_ENT,CAN_SAL,REF_SAL,COD1_ART,FEC_SAL,COS_REF, NUM_LOT, FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES (" +
                                   iNumMovEntrada + ",'" + sReferenciaEntrada + "'," + cExistenciaEntrada + ",'" + sReferenciaSalida + "','" + sCod1Art + "','" + fecha_entrada + "'," + dblCostoUnitario + ", '" + num_lote_entrada + "', '" +
                                   fecha_caducidad_entrada + "', '" + pedimento_entrada + "', '" + fechaPedimento_entrada + "');";

                            d.ejecuta(sSQL);
                            sSQL = "UPDATE tblCostos SET SAL_ART=SAL_ART + " + cExistenciaEntrada + ",EXI_ART=EXI_ART - " + cExistenciaEntrada +
                                   " WHERE NUM_MOV=" + iNumMovEntrada + ";";
                            d.ejecuta(sSQL);
                            cExistenciaSalida = cExistenciaSalida - cExistenciaEntrada;
                            //'Si ya se llego a 0 en la salida entonces obtendra el costo de la siguiente si no se terminara la operacion
                            sSQL = "SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumMovSalida + ");";
                            rstTemp = d.datatableBD(sSQL);
                            if (rstTemp.Rows.Count > 0 && Convert.ToDecimal(rstTemp.Rows[0]["EXI_ART"].ToString()) <= 0)
                            {
                                rstTempCosto.Rows.Add(iNumMovSalida.ToString());
                            }

                            sSQL = "SELECT EXI_ART FROM tblCostos WHERE (NUM_MOV=" + iNumMovEntrada + ");";
                            rstTemp = d.datatableBD(sSQL);
                            if (rstTemp.Rows.Count > 0 && Convert.ToDecimal(rstTemp.Rows[0]["EXI_ART"].ToString()) <= 0)
                            {
                                rstTempCosto.Rows.Add(iNumMovEntrada.ToString());
                            }
                        }
                        else
                        {
                            bPuedeRestar = false;
                        }
                    }
                    // The next entry layer is offered only what this exit still owes.
                    cExistenciaEntrada = cExistenciaSalida;
                }
            }
        }

        foreach (DataRow rw in rstTempCosto.Rows)
        {
            sSQL = "DELETE FROM tblCostos WHERE (NUM_MOV=" + rw["NUM_ES"].ToString() + ");";
            d.ejecuta(sSQL);
        }
    }

    /// <summary>
    /// Variant of GrabarCapaDeCostos in which FEC_CAD is spliced bare, so the caller passes it
    /// already quoted. FEC_PEDIM is written exactly as given, with no fallback to the movement
    /// date.
    /// </summary>
    private static void GrabarCapaDeCosto(string sReferenciaMov, string sFechaMov, string sTipoDeMovimiento, string sCod1Articulo, decimal cCantidadArt,
                                    string sCodigoUnidad, decimal cEquivalenciaArt, decimal cCostoUnitario, int iCodMonedaMov, decimal cTipoDeCambioArticulo,
                                    string sCodAlmPrincipal, decimal cSalidaArticulo, decimal cExistenciaCapa,
                                    string sNumeroDeLote, string dFechaCaducidad, string NUM_PEDIM, string FEC_PEDIM)
    {
        string sComando = "";
        clsBaseDatos d = new clsBaseDatos();

        if (sNumeroDeLote.Length > 0)
            sComando = "INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COD_UND,EQV_UND,COS_UNI,COD_MON,TIP_CAM,COD_ALM,SAL_ART,EXI_ART,TIP_MOV,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES ('" + sReferenciaMov +
                "'," + sFechaMov + ",'" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cEquivalenciaArt + "," +
                cCostoUnitario + "," + iCodMonedaMov + "," + cTipoDeCambioArticulo + ",'" + sCodAlmPrincipal + "'," +
                cSalidaArticulo + "," + cExistenciaCapa + ",'" + sTipoDeMovimiento + "','" + sNumeroDeLote + "'," + dFechaCaducidad + ",'" + NUM_PEDIM + "', '" + FEC_PEDIM + "');";
        else
            sComando = "INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COD_UND,EQV_UND,COS_UNI,COD_MON,TIP_CAM,COD_ALM,SAL_ART,EXI_ART,TIP_MOV,NUM_LOT,FEC_CAD, NUM_PEDIM, FEC_PEDIM) VALUES ('" + sReferenciaMov +
                "'," + sFechaMov + ",'" + sCod1Articulo + "'," + cCantidadArt + ",'" + sCodigoUnidad + "'," + cEquivalenciaArt + "," +
                cCostoUnitario + "," + iCodMonedaMov + "," + cTipoDeCambioArticulo + ",'" + sCodAlmPrincipal + "'," +
                cSalidaArticulo + "," + cExistenciaCapa + ",'" + sTipoDeMovimiento + "','',"
                + dFechaCaducidad + ", '" + NUM_PEDIM + "', '" + FEC_PEDIM + "');";

        d.ejecuta(sComando);
    }

    /// <summary>
    /// Recomputes the article's average cost from its EALM layers with stock in every warehouse.
    /// Each layer is valued at EXI_ART / EQV_UND times COS_UNI, or EXI_ART times COS_UNI when
    /// EQV_UND is 0. Total value over total base units gives the cost per base unit: 24 units in a
    /// layer of 12 at 120 plus 6 units of 1 at 11 give 306 / 30 = 10.2. The result is also written
    /// to tblPromedios for sFecha, which is spliced bare and so must arrive quoted.
    /// </summary>
    private static void CalCostoPromedioNET(string sCod1Art, string sFecha)
    {
        clsBaseDatos d = new clsBaseDatos();
        decimal cCostoPromedio = 0;
        decimal cExistenciaTotal = 0;

        DataTable rstTemp = new DataTable();
        DataTable rstTemp2 = new DataTable();




        rstTemp2 = d.datatableBD("SELECT EXI_ART,EQV_UND,COS_UNI FROM tblCostos WHERE ((COD1_ART='" + sCod1Art + "' AND TIP_MOV='EALM') AND EXI_ART>0);");

        foreach (DataRow rw in rstTemp2.Rows)
        {
            cExistenciaTotal = cExistenciaTotal + Convert.ToDecimal(rw["EXI_ART"].ToString());
            if (Convert.ToDecimal(rw["EQV_UND"].ToString()) == 0)
            {
                cCostoPromedio = cCostoPromedio + (Convert.ToDecimal(rw["EXI_ART"].ToString()) * Convert.ToDecimal(rw["COS_UNI"].ToString()));
            }
            else
            {
                cCostoPromedio = cCostoPromedio + ((Convert.ToDecimal(rw["EXI_ART"].ToString()) / Convert.ToDecimal(rw["EQV_UND"].ToString())) * Convert.ToDecimal(rw["COS_UNI"].ToString()));
            }
        }

        // Nothing is written when the layers add up to zero stock and zero value, for example when
        // no layer has stock.
        if (cExistenciaTotal != 0 || cCostoPromedio != 0)
        {
            rstTemp2 = d.datatableBD("SELECT COS_PRO,COD_UND,EQV_UND FROM tblUndCosPreArt WHERE (COD1_ART='" + sCod1Art + "');");

            foreach (DataRow rw in rstTemp2.Rows)
            {
                // Every unit of the article gets the per-base-unit average times its own EQV_UND,
                // so a unit of 12 gets 122.4 in the example above.
                d.ejecuta("UPDATE tblUndCosPreArt SET COS_PRO=" + (((cCostoPromedio / cExistenciaTotal)) *
                          (Convert.ToDecimal(rw["EQV_UND"].ToString()))) + " WHERE (COD1_ART='" + sCod1Art + "' AND COD_UND='" + rw["COD_UND"].ToString() + "');");
            }

            if(sFecha.Length > 0)
            {
                // An existing tblPromedios row for this article and date is updated; otherwise a
                // new row is inserted.
                rstTemp = d.datatableBD("SELECT * FROM tblPromedios WHERE COD1_ART='" + sCod1Art + "' AND FEC_PROM=" + sFecha + ";");

                if (rstTemp.Rows.Count > 0)
                {
                    foreach (DataRow rw in rstTemp.Rows)
                    {
                        d.ejecuta("UPDATE tblPromedios SET COS_PROM=" + (cCostoPromedio / cExistenciaTotal) + " WHERE COD1_ART='"
                                  + sCod1Art + "' AND FEC_PROM=" + sFecha + ";");
                    }
                }
                else
                {
                    d.ejecuta("INSERT INTO tblPromedios (COD1_ART,FEC_PROM,COS_PROM) VALUES ('" + sCod1Art + "'," + sFecha + ","  + (cCostoPromedio / cExistenciaTotal) + ");");
                }
            }


        }
    }
}
