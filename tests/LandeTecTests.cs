/*
 * Checks LandeTec's Articulo and ValidacionArticulo against the test database through their public
 * calls, each of which takes a connection string first. The constructor, which xUnit runs before
 * every test, writes the LT-A article with its two taxes, currency, units and extra codes. Tests
 * then add their own rows with REPLACE or INSERT and assert the returned value and, where one is
 * set, MensajeDevuelto. Restriccion builds sale-restriction rows with seven weekday flags, and
 * Segmentos sets up a segmentable article with its segment and candidates.
 */
using System;
using LandeTec;
using Xunit;
using V = LandeTec.ValidacionArticulo;
using Op = LandeTec.ValidacionArticulo.PSValidacionDeArticulo;
using Mov = LandeTec.ValidacionArticulo.PSValidacionDeMovimientos;

// LandeTec on MariaDB, through the public calls; codes LT-...
public class LandeTecTests
{
    /// <summary>
    /// Most calls get this connection string; one test passes the form DSN=ps instead.
    /// </summary>
    const string C = BaseDatos.Cadena;
    readonly V v = new V();

    /// <summary>
    /// xUnit builds a new instance for each test, so these rows are rewritten before every test;
    /// REPLACE removes a row that clashes on a key before inserting, so reruns do not add copies.
    /// </summary>
    public LandeTecTests()
    {
        // LT-A: dos impuestos, moneda 301, la caja se captura con su código alterno LT-A-CJ, que es también su código de barras
        BaseDatos.Ejecuta(
            "REPLACE INTO tblImpuestos (COD_IMP,POR_IMP,GRAVA_IMP,INTEGRA_IMP,IMPTE_IMP) VALUES (301,8,1,0,0),(302,16,0,1,0.5)",
            "REPLACE INTO tblMonedas (COD_MON,TIP_CAM) VALUES (301,20.5)",
            "REPLACE INTO tblCatArticulos (COD1_ART,DES1_ART,DES2_ART,COD_IMP,IMP2_ART,COD_MON,COD_EMPRESA,PTO_MAR,REST_PTOS,ART_CAD,FEC_UCO) " +
            "VALUES ('LT-A','AGUA 1L','AGUA NATURAL',301,302,301,3,25,1,1,'2026-11-30')",
            "REPLACE INTO tblUndCosPreArt (COD1_ART,COD_UND,EQV_UND,COD_BARRAS) VALUES ('LT-A','PZA',1,'750100'),('LT-A','CJA',12,'LT-A-CJ')",
            "REPLACE INTO tblCodArticuloExtra (CODART_EXTRA,COD_ART) VALUES ('LT-A-CJ','LT-A'),('LT-A-X','LT-A')");
    }

    static void Restriccion(string cod, string hi, string hf, string periodo, params DayOfWeek[] dias)
    {
        string f = "";
        foreach (DayOfWeek d in Todos)
            f += "," + (Array.IndexOf(dias, d) >= 0 ? 1 : 0);
        BaseDatos.Ejecuta("INSERT INTO tblArtRestringe (COD1_ART,HORA_INI,HORA_FIN,ACT_FEC,FEC_INI,FEC_FIN,ACT_LUN,ACT_MAR,ACT_MIE,ACT_JUE,ACT_VIE,ACT_SAB,ACT_DOM) " +
                          "VALUES ('" + cod + "','" + hi + "','" + hf + "'," + (periodo == null ? "0,'1800-01-01','1800-01-01'" : "1," + periodo) + f + ")");
    }

    /// <summary>
    /// Monday comes first to match the columns ACT_LUN to ACT_DOM, unlike DayOfWeek's own
    /// numbering, where Sunday is 0.
    /// </summary>
    static readonly DayOfWeek[] Todos = { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };

    [Fact]
    public void DefinicionArticuloPorCodigoAlterno()
    {
        var a = new Articulo();
        string cod = "LT-A-CJ";
        // LT-A-CJ resolves to the main code LT-A; the unit is CJA because that code is the CJA
        // row's barcode, while PZA with EQV_UND 1 stays the base unit.
        Assert.True(a.DefinicionArticulo(C, ref cod));
        Assert.Equal("LT-A", a.CodigoPrincipalArticulo);
        Assert.Equal("AGUA 1L", a.Descripcion1Articulo);
        Assert.Equal("AGUA NATURAL", a.Descripcion2Articulo);
        Assert.Equal("PZA", a.UnidadBaseArticulo);
        Assert.Equal("CJA", a.UnidadCodigoArticulo);
        // Tax 301 brings 8 percent, taxable and not integrated; tax 302 brings 16, integrated,
        // with 0.5 as CuotaBaseImpuesto2; currency 301 gives rate 20.5.
        Assert.Equal(301, a.CodigoImpuesto1);
        Assert.Equal(8m, a.PorcentajeImpuesto1);
        Assert.True(a.Impuesto1Gravable);
        Assert.False(a.Impuesto1Integrado);
        Assert.Equal(16m, a.PorcentajeImpuesto2);
        Assert.True(a.Impuesto2Integrado);
        Assert.Equal(0.5m, a.CuotaBaseImpuesto2);
        Assert.Equal(301, a.CodigoDeMoneda);
        Assert.Equal(20.5m, a.TipoDeCambio);
        Assert.Equal(25m, a.MargenDeUtilidad);
        Assert.Equal(new DateTime(2026, 11, 30), a.FechaDeUltimaCompra);
        // REST_PTOS 1 makes ArticuloGeneraPuntos false, and ART_CAD 1 turns expiry on.
        Assert.False(a.ArticuloGeneraPuntos);
        Assert.True(a.ArticuloConCaducidadActiva);
        Assert.False(a.EsRecargaDeTiempoAire);
    }

    [Fact]
    public void DefinicionArticuloDesconocidoLoDice()
    {
        var a = new Articulo();
        string cod = "LT-NOEXISTE";
        Assert.False(a.DefinicionArticulo(C, ref cod));
        Assert.Equal("Artículo no encontrado: LT-NOEXISTE", a.MensajeDevuelto);
        Assert.Equal("PZA", a.UnidadBaseArticulo);
    }

    [Fact]
    public void DefinicionArticuloConCadenaDSN()
    {
        var a = new Articulo();
        string cod = "LT-A-CJ";
        Assert.True(a.DefinicionArticulo("DSN=ps", ref cod));
        Assert.Equal("AGUA 1L", a.Descripcion1Articulo);
        Assert.Equal("CJA", a.UnidadCodigoArticulo);
        // EmpresaDelArticulo also takes the DSN form and resolves the alternate code to
        // COD_EMPRESA 3.
        Assert.Equal(3, v.EmpresaDelArticulo("DSN=ps", "LT-A-CJ"));
    }

    // LT-C: sus dos códigos de impuesto (309) no tienen renglón en tblImpuestos
    static void ArticuloSinImpuestos()
    {
        // Deleting tax 309 first keeps its lookup without a row, even if other data had created
        // one.
        BaseDatos.Ejecuta(
            "DELETE FROM tblImpuestos WHERE COD_IMP=309",
            "REPLACE INTO tblCatArticulos (COD1_ART,DES1_ART,COD_IMP,IMP2_ART) VALUES ('LT-C','JUGO 1L',309,309)");
    }

    [Fact]
    public void DosArticulosDefinidosALaVezConservanCadaUnoSusDatos()
    {
        ArticuloSinImpuestos();
        var a = new Articulo();
        var c = new Articulo();
        string codA = "LT-A", codC = "LT-C";
        Assert.True(a.DefinicionArticulo(C, ref codA));
        // Defining c after a must leave a's fields intact, since each Articulo holds its own
        // values.
        Assert.True(c.DefinicionArticulo(C, ref codC));
        Assert.Equal("LT-A", a.CodigoPrincipalArticulo);
        Assert.Equal("AGUA 1L", a.Descripcion1Articulo);
        Assert.Equal(301, a.CodigoImpuesto1);
        Assert.Equal(8m, a.PorcentajeImpuesto1);
        Assert.Equal("JUGO 1L", c.Descripcion1Articulo);
    }

    [Fact]
    public void ImpuestoSinRenglonNoConservaElDelArticuloAnterior()
    {
        ArticuloSinImpuestos();
        var a = new Articulo();
        string cod = "LT-A";
        Assert.True(a.DefinicionArticulo(C, ref cod));
        cod = "LT-C";
        // Redefining the same object with LT-C keeps code 309 but resets every tax field to 0 or
        // false, instead of carrying over LT-A's 8 and true.
        Assert.True(a.DefinicionArticulo(C, ref cod));
        Assert.Equal(309, a.CodigoImpuesto1);
        Assert.Equal(0m, a.PorcentajeImpuesto1);
        Assert.False(a.Impuesto1Gravable);
        Assert.False(a.Impuesto1Integrado);
        Assert.Equal(0m, a.CuotaBaseImpuesto1);
        Assert.Equal(0m, a.PorcentajeImpuesto2);
        Assert.False(a.Impuesto2Integrado);
        Assert.Equal(0m, a.CuotaBaseImpuesto2);
    }

    [Fact]
    public void ResolucionDeCodigos()
    {
        Assert.Equal("LT-A", v.CodigoPrincipalDelArticulo(C, "LT-A-CJ"));
        Assert.Equal(V.PSTipoDeCodigo.EsCodigoPrincipal, v.ValidarTipoDeCodigo(C, "LT-A"));
        Assert.Equal(V.PSTipoDeCodigo.EsCodigoAlterno, v.ValidarTipoDeCodigo(C, "LT-A-CJ"));
        Assert.Equal(V.PSTipoDeCodigo.NoExiste, v.ValidarTipoDeCodigo(C, "LT-NOEXISTE"));
        Assert.Equal(3, v.EmpresaDelArticulo(C, "LT-A-CJ"));
        // The alternate code reports CJA, the unit whose barcode it is, while the main code would
        // give PZA.
        Assert.Equal("CJA", v.UnidadBaseDelArticuloCapturado(C, "LT-A-CJ"));
    }

    [Fact]
    public void CodigoPrincipalSeEscribeComoEnElCatalogo()
    {
        // Lower-case input comes back in the catalog's spelling; an unknown code comes back
        // unchanged, and its company reads 1.
        Assert.Equal("LT-A", v.CodigoPrincipalDelArticulo(C, "lt-a"));
        Assert.Equal("LT-NOEXISTE", v.CodigoPrincipalDelArticulo(C, "LT-NOEXISTE"));
        Assert.Equal(1, v.EmpresaDelArticulo(C, "LT-NOEXISTE"));
    }

    [Fact]
    public void UnidadBaseSinCodigoDeBarrasEsLaDelPrincipal()
    {
        Assert.Equal("PZA", v.UnidadBaseDelArticuloCapturado(C, "LT-A"));
        // LT-A-X is an extra code with no barcode row, so the base unit of LT-A is used; an
        // unknown code gives the empty string and a message.
        Assert.Equal("PZA", v.UnidadBaseDelArticuloCapturado(C, "LT-A-X"));
        Assert.Equal("", v.UnidadBaseDelArticuloCapturado(C, "LT-NOEXISTE"));
        Assert.Equal("Unidad base no definida", v.MensajeDevuelto);
    }

    [Fact]
    public void ValidarArticuloSegunSuCatalogo()
    {
        // LT-SRV is a service with VTA_SOLOBASE 2, LT-PAQ a package whose header flags dependent
        // and base recipe but not modifiable, and LT-EN its one component. The package lines are
        // deleted before the INSERT, so a rerun still leaves only one.
        BaseDatos.Ejecuta(
            "REPLACE INTO tblCatArticulos (COD1_ART,ES_SERVICIO,ART_PAQ,VTA_SOLOBASE) VALUES ('LT-SRV',1,0,2),('LT-PAQ',0,1,1),('LT-EN',0,0,0)",
            "REPLACE INTO tblEncPaquetes (COD1_PAQ,ES_DEPEND,REC_BASE,REC_MODIF) VALUES ('LT-PAQ',1,1,0)",
            "DELETE FROM tblRenPaquetes WHERE COD1_PAQ='LT-PAQ'",
            "INSERT INTO tblRenPaquetes (COD1_PAQ,COD1_ART,CAN_ART,COD_UND) VALUES ('LT-PAQ','LT-EN',6,'PZA')",
            "REPLACE INTO tblMontosTA (CLAVE_TA) VALUES ('LT-TA')");
        Assert.True(v.ValidarArticulo(C, "LT-A-CJ", Op.Existe));
        Assert.False(v.ValidarArticulo(C, "LT-NOEXISTE", Op.Existe));
        Assert.True(v.ValidarArticulo(C, "VTADIA", Op.EsArticuloReservado));
        Assert.True(v.ValidarArticulo(C, "LT-A-CJ", Op.EstaCaducidadActiva));
        Assert.True(v.ValidarArticulo(C, "LT-SRV", Op.EsServicio));
        Assert.Equal("El código pertenece a un servicio", v.MensajeDevuelto);
        // The service check returns true and also sets the message; the same service is refused
        // for sale.
        Assert.False(v.ValidarArticulo(C, "LT-SRV", Op.VentaPermitida));
        Assert.True(v.ValidarArticulo(C, "LT-TA", Op.EsTiempoAire));
        Assert.True(v.ValidarArticulo(C, "LT-PAQ", Op.EsPaquete));
        Assert.True(v.ValidarArticulo(C, "LT-PAQ", Op.EsPaqueteDependiente));
        Assert.True(v.ValidarArticulo(C, "LT-PAQ", Op.EsRecetaBase));
        Assert.False(v.ValidarArticulo(C, "LT-PAQ", Op.EsRecetaModificable));
        Assert.True(v.ValidarArticulo(C, "LT-PAQ", Op.VentaSoloUnidadBase));
        // LT-EN is found in tblRenPaquetes as part of a package, and of a dependent one, without
        // being a package itself.
        Assert.True(v.ValidarArticulo(C, "LT-EN", Op.EstaEnPaquete));
        Assert.True(v.ValidarArticulo(C, "LT-EN", Op.EstaEnPaqueteDependiente));
        Assert.False(v.ValidarArticulo(C, "LT-EN", Op.EsPaquete));
    }

    [Fact]
    public void SoloMercanciaSiNoTieneOtroTipoDeAlmacen()
    {
        // Store types per article: LT-M1 has only 1, LT-M2 has 1 and 4, LT-M3 only 2. Only LT-M1
        // counts as merchandise alone, and only LT-M2 as merchandise plus consignment.
        BaseDatos.Ejecuta("REPLACE INTO tblArtTiposAlmacen (COD1_ART,COD_TIP) VALUES ('LT-M1',1),('LT-M2',1),('LT-M2',4),('LT-M3',2)");
        Assert.True(v.ValidarArticulo(C, "LT-M1", Op.EsSoloMercancia));
        Assert.False(v.ValidarArticulo(C, "LT-M2", Op.EsSoloMercancia));
        Assert.True(v.ValidarArticulo(C, "LT-M2", Op.EsMercancia_y_Consignacion));
        Assert.False(v.ValidarArticulo(C, "LT-M3", Op.EsMercancia_y_Consignacion));
    }

    [Fact]
    public void AgrupacionBloqueadaOConCambioDePrecio()
    {
        // LT-G1 sets both block flags and LT-G2 only BLOQ_CAMBIO, while LT-B3 belongs to no group:
        // B1 is blocked and may not change price, B2 is not blocked but may change price and is
        // not free, and B3 is free.
        BaseDatos.Ejecuta(
            "REPLACE INTO tblCatAgrupacionArt (COD_AGR,BLOQ_CAMBIO,BLOQ_PCIO) VALUES ('LT-G1',1,1),('LT-G2',1,0)",
            "REPLACE INTO tblGpoArticulos (COD_AGR,COD1_ART) VALUES ('LT-G1','LT-B1'),('LT-G2','LT-B2')");
        Assert.True(v.ValidarArticulo(C, "LT-B1", Op.EnAgrupaBloqueada));
        Assert.False(v.ValidarArticulo(C, "LT-B1", Op.EnAgrupaPermCambiaPrecio));
        Assert.False(v.ValidarArticulo(C, "LT-B2", Op.EnAgrupaBloqueada));
        Assert.True(v.ValidarArticulo(C, "LT-B2", Op.EnAgrupaPermCambiaPrecio));
        Assert.False(v.ValidarArticulo(C, "LT-B2", Op.EnAgrupacionLibre));
        Assert.True(v.ValidarArticulo(C, "LT-B3", Op.EnAgrupacionLibre));
    }

    [Fact]
    public void ValidarMovimientosDeAlmacen()
    {
        // An EALM header with one line for LT-MOV; the extra code LT-MOV-X lets the last assertion
        // reach the same movements.
        BaseDatos.Ejecuta(
            "REPLACE INTO tblCatArticulos (COD1_ART) VALUES ('LT-MOV')",
            "REPLACE INTO tblCodArticuloExtra (CODART_EXTRA,COD_ART) VALUES ('LT-MOV-X','LT-MOV')",
            "INSERT INTO tblGralAlmacen (REF_MOV,CON_GRL) VALUES ('LT-E1','EALM')",
            "INSERT INTO tblRenAlmacen (NUM_MOV,REF_MOV,COD1_ART) VALUES (0,'LT-E1','LT-MOV')");
        Assert.True(v.ValidarMovimientos(C, "LT-MOV", Mov.Hay_EntradasDeAlmacen));
        Assert.Equal("El Artículo tiene movimientos registrados", v.MensajeDevuelto);
        // An entry counts only for entries: the same article has no outgoing movements and no
        // sales.
        Assert.False(v.ValidarMovimientos(C, "LT-MOV", Mov.Hay_SalidasDeAlmacen));
        Assert.False(v.ValidarMovimientos(C, "LT-MOV", Mov.Hay_Ventas));
        Assert.True(v.ValidarMovimientos(C, "LT-MOV-X", Mov.Hay_MovimientosDeAlmacen));
    }

    [Fact]
    public void VentasYCapasSonMovimientosPeroNoDeAlmacen()
    {
        // Neither LT-VEN nor LT-CAP has a catalog row; a sale line alone and a cost layer alone
        // are enough.
        BaseDatos.Ejecuta(
            "INSERT INTO tblRenVentas (REF_DOC,COD1_ART) VALUES ('LT-NV1','LT-VEN')",
            "INSERT INTO tblCostos (REF_MOV,COD1_ART,TIP_MOV) VALUES ('LT-E2','LT-CAP','EALM')");
        Assert.True(v.ValidarMovimientos(C, "LT-VEN", Mov.Hay_Ventas));
        Assert.True(v.ValidarMovimientos(C, "LT-VEN", Mov.Hay_Movimientos));
        // A sale is a movement but not an inventory movement, while a cost layer counts as an
        // inventory movement but not as a purchase.
        Assert.False(v.ValidarMovimientos(C, "LT-VEN", Mov.Hay_MovimientosDeAlmacen));
        Assert.True(v.ValidarMovimientos(C, "LT-CAP", Mov.Hay_CapasDeCostos));
        Assert.True(v.ValidarMovimientos(C, "LT-CAP", Mov.Hay_MovimientosDeAlmacen));
        Assert.False(v.ValidarMovimientos(C, "LT-CAP", Mov.Hay_Compras));
    }

    [Fact]
    public void CodigoExtraLibreSoloSiNingunOtroArticuloLoUsa()
    {
        // An unused code is free; LT-A-CJ and LT-A belong to LT-A, so another article cannot take
        // them, but LT-A may keep its own alternate code.
        Assert.True(v.ValidarCodigoExtraEnBD(C, "LT-OTRO", "LT-NUEVO"));
        Assert.False(v.ValidarCodigoExtraEnBD(C, "LT-OTRO", "LT-A-CJ"));
        Assert.Equal("El código ya está asignado a un artículo", v.MensajeDevuelto);
        Assert.False(v.ValidarCodigoExtraEnBD(C, "LT-OTRO", "LT-A"));
        Assert.True(v.ValidarCodigoExtraEnBD(C, "LT-A", "LT-A-CJ"));
    }

    [Fact]
    public void ArticuloRestringidoPorSuCodigoAlterno()
    {
        BaseDatos.Ejecuta(
            "REPLACE INTO tblCatArticulos (COD1_ART) VALUES ('LT-R1')",
            "REPLACE INTO tblCodArticuloExtra (CODART_EXTRA,COD_ART) VALUES ('LT-R1-X','LT-R1')");
        Restriccion("LT-R1", "00:00:00", "23:59:59", null, Todos);
        // The restriction is stored on LT-R1 and found through its extra code; it covers the whole
        // day, every day, with no period.
        Assert.True(v.ArticuloEstaRestringido(C, "LT-R1-X"));
        Assert.Equal("Restringida la venta del artículo", v.MensajeDevuelto);
        Assert.False(v.ArticuloEstaRestringido(C, "LT-A"));
    }

    [Fact]
    public void RestriccionSoloDentroDeSuPeriodo()
    {
        // The period takes quoted yyyyMMdd strings: LT-R2's period ended yesterday and does not
        // restrict, while LT-R3's ends today and does.
        string hoy = DateTime.Today.ToString("yyyyMMdd"), ayer = DateTime.Today.AddDays(-1).ToString("yyyyMMdd");
        Restriccion("LT-R2", "00:00:00", "23:59:59", "'20000101','" + ayer + "'", Todos);
        Restriccion("LT-R3", "00:00:00", "23:59:59", "'" + ayer + "','" + hoy + "'", Todos);
        Assert.False(v.ArticuloEstaRestringido(C, "LT-R2"));
        Assert.True(v.ArticuloEstaRestringido(C, "LT-R3"));
    }

    [Fact]
    public void RestriccionQueCruzaLaMedianocheCuentaDesdeElDiaEnQueAbre()
    {
        // Una ventana que cruza la medianoche y abarca este momento: en la mañana abrió ayer y cierra en un minuto;
        // en la tarde abrió hace dos minutos y cierra mañana. Vale el día de la semana en que abrió.
        DateTime ahora = DateTime.Now;
        bool manana = ahora.Hour < 12;
        // In the morning at 09:00, HORA_INI is 09:02 and HORA_FIN 09:01, so the window opened
        // yesterday at 09:02 and the flag goes on yesterday's weekday. In the afternoon at 15:00
        // they are 14:58 and 14:57, so the window opened today. LT-R4 carries the opening day and
        // must restrict; LT-R5 carries the other day and must not.
        string hi = ahora.AddMinutes(manana ? 2 : -2).ToString("HH:mm:ss");
        string hf = ahora.AddMinutes(manana ? 1 : -3).ToString("HH:mm:ss");
        DayOfWeek abre = ahora.AddDays(manana ? -1 : 0).DayOfWeek, otro = ahora.AddDays(manana ? 0 : -1).DayOfWeek;
        Restriccion("LT-R4", hi, hf, null, abre);
        Restriccion("LT-R5", hi, hf, null, otro);
        // y una que cruza la medianoche pero abre en dos minutos y cerró hace dos
        Restriccion("LT-R6", ahora.AddMinutes(2).ToString("HH:mm:ss"), ahora.AddMinutes(-2).ToString("HH:mm:ss"), null, Todos);
        Assert.True(v.ArticuloEstaRestringido(C, "LT-R4"));
        Assert.False(v.ArticuloEstaRestringido(C, "LT-R5"));
        // LT-R6 opens two minutes from now and closed two minutes ago, so the present moment lies
        // outside it on every day.
        Assert.False(v.ArticuloEstaRestringido(C, "LT-R6"));
    }

    // LT-SBL es segmentable (PZA, sin impuestos), LT-S1 ya es su segmento, LT-S2 es mercancía y puede serlo
    void Segmentos()
    {
        // LT-S1 and LT-S2 are in store type 1 and LT-S3 in none; tblSegmentables links LT-SBL to
        // LT-S1, and all four have base unit PZA.
        BaseDatos.Ejecuta(
            "REPLACE INTO tblCatArticulos (COD1_ART,COD_TIPO) VALUES ('LT-SBL',2),('LT-S1',3),('LT-S2',1),('LT-S3',1)",
            "REPLACE INTO tblUndCosPreArt (COD1_ART,COD_UND,EQV_UND) VALUES ('LT-SBL','PZA',1),('LT-S1','PZA',1),('LT-S2','PZA',1),('LT-S3','PZA',1)",
            "REPLACE INTO tblArtTiposAlmacen (COD1_ART,COD_TIP) VALUES ('LT-S1',1),('LT-S2',1)",
            "REPLACE INTO tblSegmentables (COD_ART,COD_SEG) VALUES ('LT-SBL','LT-S1')");
    }

    [Fact]
    public void SegmentosYSegmentables()
    {
        Segmentos();
        Assert.True(v.ArticuloEsSegmentoDe(C, "LT-S1", "LT-SBL"));
        Assert.False(v.ArticuloEsSegmentoDe(C, "LT-S2", "LT-SBL"));
        // SegmentableDelArticulo returns the owner and also sets a message that names both
        // articles.
        Assert.Equal("LT-SBL", v.SegmentableDelArticulo(C, "LT-S1"));
        Assert.Equal("El artículo LT-S1 es segmento de LT-SBL", v.MensajeDevuelto);
        Assert.True(v.ValidarCodigoParaSegmentable(C, "LT-SBL"));
        // A segmentable code may be a new code or the segmentable itself, but not one that another
        // article already uses.
        Assert.True(v.ValidarCodigoParaSegmentable(C, "LT-LIBRE"));
        Assert.False(v.ValidarCodigoParaSegmentable(C, "LT-S2"));
        Assert.Equal("El código ya está asignado a un artículo", v.MensajeDevuelto);
        Assert.True(v.ValidarCodigoParaSegmento(C, "LT-S2", "LT-SBL", "PZA", 0, 0, true));
    }

    [Fact]
    public void SegmentableNoPuedeSerCodigoAlternoNiReservado()
    {
        Assert.False(v.ValidarCodigoParaSegmentable(C, "LT-A-CJ"));
        // An alternate code and a reserved code are both refused as segmentable codes.
        Assert.False(v.ValidarCodigoParaSegmentable(C, "VTADIA"));
    }

    [Fact]
    public void SegmentoConLaUnidadYLosImpuestosDeSuSegmentable()
    {
        Segmentos();
        // Each refusal is traced by its message: the wrong owner, unit KG against PZA, tax 301
        // against none, and LT-S3 with no type-1 store. With false as the last argument, LT-S3
        // gets the generic message instead.
        Assert.True(v.ValidarCodigoParaSegmento(C, "LT-S1", "LT-SBL", "PZA", 0, 0, true));
        Assert.False(v.ValidarCodigoParaSegmento(C, "LT-S1", "LT-OTRO", "PZA", 0, 0, true));
        Assert.Equal("El artículo es segmento de otro segmentable", v.MensajeDevuelto);
        Assert.False(v.ValidarCodigoParaSegmento(C, "LT-S2", "LT-SBL", "KG", 0, 0, true));
        Assert.Equal("La unidad base del segmento no corresponde a la de su segmentable", v.MensajeDevuelto);
        Assert.False(v.ValidarCodigoParaSegmento(C, "LT-S2", "LT-SBL", "PZA", 301, 0, true));
        Assert.Equal("Los impuestos del segmento no corresponden a los de su segmentable", v.MensajeDevuelto);
        Assert.False(v.ValidarCodigoParaSegmento(C, "LT-S3", "LT-SBL", "PZA", 0, 0, true));
        Assert.Equal("El artículo no pertenece a un almacén de mercancía", v.MensajeDevuelto);
        Assert.False(v.ValidarCodigoParaSegmento(C, "LT-S3", "LT-SBL", "PZA", 0, 0, false));
        Assert.Equal("Código no válido para segmento: LT-S3", v.MensajeDevuelto);
    }

    [Fact]
    public void ArticuloParaVentaSiEstaEnAlmacenDeVenta()
    {
        // LT-V1 has types 2 and 3 and is refused; LT-V2 has 2 and 4, LT-V3 has no rows at all, and
        // both are accepted.
        BaseDatos.Ejecuta("REPLACE INTO tblArtTiposAlmacen (COD1_ART,COD_TIP) VALUES ('LT-V1',2),('LT-V1',3),('LT-V2',2),('LT-V2',4)");
        Assert.False(v.ValidarArticuloParaVenta(C, "LT-V1"));
        Assert.Equal("El Artículo no pertenece al almacén", v.MensajeDevuelto);
        Assert.True(v.ValidarArticuloParaVenta(C, "LT-V2"));
        Assert.True(v.ValidarArticuloParaVenta(C, "LT-V3"));
    }
}
