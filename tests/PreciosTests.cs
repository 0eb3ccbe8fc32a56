/*
 * Tests the price classes DevuelvePrecios, PoliticasPrecios, ControlPrecios and Descuentos
 * directly against the database. Helpers insert articles with their tax codes, offers and
 * temporary parameter changes. Each test then calls a method, usually with the connection string
 * C, and checks both its return value and the result properties it leaves on the instance. Several
 * tests reuse one DevuelvePrecios object, so each call's properties replace the previous call's.
 * ConParametros changes the general parameters only for the span of one action and then restores
 * the table.
 */
using System;
using PS_ControlPrecios;
using Xunit;
using static System.FormattableString;

// PS_ControlPrecios (004_PSControlPrecios) sobre MariaDB. Datos con prefijo P4; impuestos 416 = IVA 16 %, 408 = IEPS 8 % gravable.
public class PreciosTests
{
    /// <summary>
    /// Connection string passed to each library call, except in PreciosConCadenaDSN, which passes
    /// an ODBC DSN instead.
    /// </summary>
    const string C = BaseDatos.Cadena;

    /// <summary>
    /// REPLACE recreates taxes 416 and 408 at fixed rates whatever the database held. The article
    /// is then inserted with its two tax codes, margin PTO_MAR, and a PZA unit with net and
    /// tax-inclusive prices plus average and last-purchase costs. Invariant writes decimals with a
    /// dot in any culture, so 125.28 never becomes 125,28 inside the SQL.
    /// </summary>
    static void Articulo(string cod, decimal pre, decimal preIva, int imp1 = 416, int imp2 = 0, decimal margen = 0, decimal cosPro = 0, decimal cosUco = 0)
    {
        BaseDatos.Ejecuta(
            "REPLACE INTO tblImpuestos (COD_IMP, DES_IMP, POR_IMP) VALUES (416, 'IVA 16', 16)",
            "REPLACE INTO tblImpuestos (COD_IMP, DES_IMP, POR_IMP, GRAVA_IMP) VALUES (408, 'IEPS 8', 8, 1)",
            Invariant($"INSERT INTO tblCatArticulos (COD1_ART, DES1_ART, COD_IMP, IMP2_ART, PTO_MAR) VALUES ('{cod}', 'PRUEBA {cod}', {imp1}, {imp2}, {margen})"),
            Invariant($"INSERT INTO tblUndCosPreArt (COD1_ART, COD_UND, PRE_UND, PRE_IVA, COS_PRO, COS_UCO) VALUES ('{cod}', 'PZA', {pre}, {preIva}, {cosPro}, {cosUco})"));
    }

    // Oferta del artículo en PZA; dias: banderas de domingo a sábado
    static void Oferta(string cve, string art, string formula, string horaIni = "00:00:00", string horaFin = "23:59:59", string dias = "1111111", string hasta = "20991231")
    {
        // dias maps character by character onto ACT_DOM through ACT_SAB, so "1111111" becomes "1,
        // 1, 1, 1, 1, 1, 1". The start date is fixed in the past, and the offer is linked to one
        // article and the PZA unit.
        BaseDatos.Ejecuta(
            "INSERT INTO tblOfertas (CVE_OFR, FOR_OFR, FEC_INI, FEC_FIN, HORA_INI, HORA_FIN, ACT_DOM, ACT_LUN, ACT_MAR, ACT_MIE, ACT_JUE, ACT_VIE, ACT_SAB) VALUES ('"
                + cve + "', '" + formula + "', '20000101', '" + hasta + "', '" + horaIni + "', '" + horaFin + "', " + string.Join(", ", dias.ToCharArray()) + ")",
            "INSERT INTO tblListaDeOfertas (CVE_OFR, COD1_ART) VALUES ('" + cve + "', '" + art + "')",
            "INSERT INTO tblOfertasUni (CVE_OFR, COD_UND) VALUES ('" + cve + "', 'PZA')");
    }

    // Cambia tblParametrosGenerales durante la prueba y lo deja como estaba
    static void ConParametros(string asignacion, Action prueba)
    {
        // A snapshot table left over from an interrupted run is dropped first. The snapshot is
        // taken before the UPDATE, whose text is a raw SET clause such as "ACT_PRECOM=1".
        BaseDatos.Ejecuta("DROP TABLE IF EXISTS p4_parametros", "CREATE TABLE p4_parametros AS SELECT * FROM tblParametrosGenerales",
                          "UPDATE tblParametrosGenerales SET " + asignacion);
        // The finally restores every row from the snapshot even when the action throws, so later
        // tests see the original parameters.
        try { prueba(); }
        finally { BaseDatos.Ejecuta("DELETE FROM tblParametrosGenerales", "INSERT INTO tblParametrosGenerales SELECT * FROM p4_parametros", "DROP TABLE p4_parametros"); }
    }

    [Fact]
    public void DevuelvePrecioDeListaConDescuentoDelCliente()
    {
        // Article at 100 net, 116 with IVA.
        Articulo("P4A01", 100, 116);
        // List 2 holds 80 net, and the client carries a 10 % discount in POR_DES.
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, PRE_ART, PRE_IVA) VALUES ('P4A01', 'PZA', 2, 'P4L01', 80, 92.8)",
                          "INSERT INTO tblCatClientes (COD_CLI, NOM_CLI, POR_DES) VALUES ('P4C01', 'CLIENTE P4', 10)");
        var d = new DevuelvePrecios();
        string cliente = "P4C01";
        // lista 2: 80; menos el 10 % del cliente = 72; con IVA 16 % = 83.52
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A01", "PZA", 2));
        Assert.Equal(72m, d.PrecioSinImpuestos);
        Assert.Equal(83.52m, d.PrecioConImpuestos);
        // Rounded to four places because the percentage comes from a division.
        Assert.Equal(28m, Math.Round(d.DescuentoAplicadoAlPrecio, 4));   // (116 - 83.52) / 116 = 28 %
        Assert.Equal(10m, d.DescuentoDelCliente);
    }

    [Fact]
    public void DevuelvePrecioDeOfertaYValidarOfertaParaCliente()
    {
        Articulo("P4A02", 100, 116);
        // The offer formula applies 0.75 to the list price of 100.
        Oferta("P4O02", "P4A02", "PL*0.75");
        // The offer is tied to group P4G02, whose only member is P4C02; that membership decides
        // the ValidarOfertaParaCliente results below.
        BaseDatos.Ejecuta("INSERT INTO tblOfertasAgr (CVE_OFR, COD_AGR, CAT_AGR) VALUES ('P4O02', 'P4G02', 1)",
                          "INSERT INTO tblGpoClientes (COD_AGR, COD_CLI) VALUES ('P4G02', 'P4C02')");
        var d = new DevuelvePrecios();
        // 100 * 0.75 = 75; con IVA 16 % = 87
        Assert.True(d.DevuelvePrecioDeOferta(C, "P4A02", "P4O02", "P4C02"));
        // OfertaAplicada names the offer that produced the price.
        Assert.Equal("P4O02", d.OfertaAplicada);
        Assert.Equal(75m, d.PrecioSinImpuestos);
        Assert.Equal(87m, d.PrecioConImpuestos);
        Assert.True(d.ValidarOfertaParaCliente(C, "P4C02", "P4O02"));
        // P4C03 is not in the group, so the offer is not valid for it.
        Assert.False(d.ValidarOfertaParaCliente(C, "P4C03", "P4O02"));
    }

    [Fact]
    public void DevuelvePrecioDeListaGrabado()
    {
        Articulo("P4A03", 100, 116);
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, PRE_ART, PRE_IVA) VALUES ('P4A03', 'PZA', 3, 'P4L03', 90, 104.4)");
        var d = new DevuelvePrecios();
        // lista 3 grabada: 104.40 con IVA; 104.40 / 1.16 = 90
        Assert.True(d.DevuelvePrecioDeListaGrabado(C, "P4A03", 3, "PZA", 0));
        Assert.Equal(104.4m, d.PrecioConImpuestos);
        Assert.Equal(90m, d.PrecioSinImpuestos);
    }

    [Fact]
    public void PreciosDeFormula()
    {
        // In the formulas, CP is the average cost COS_PRO (50), MU the margin PTO_MAR (30) and PL
        // the PZA price (100), all set through the Articulo arguments.
        Articulo("P4A04", 100, 116, margen: 30, cosPro: 50);
        // List P4F04 stores a formula instead of prices, and the update sets the last-purchase
        // date that FUCA reads.
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, FOR_PRECIO) VALUES ('P4A04', 'PZA', 2, 'P4F04', 'PL*0.9')",
                          "UPDATE tblCatArticulos SET FEC_UCO='2026-11-30' WHERE COD1_ART='P4A04'");
        var d = new DevuelvePrecios();
        // costo 50 * (1 + 30/100) = 65; con IVA 16 % = 75.4
        Assert.Equal(75.4m, d.CalculaPrecioDeFormula(C, "P4A04", "PZA", "CP*(1+MU/100)"));
        // fechas: 11/01/2026 - 01/01/2026 = 10 días; 100 - 10 = 90; con IVA = 104.4
        Assert.Equal(104.4m, d.CalculaPrecioDeFormula(C, "P4A04", "PZA", "PL-(\"2026-01-11\"-\"2026-01-01\")"));
        // FUCA: la fecha de última compra 30/11/2026 como fecha OLE, 46356; con IVA = 53772.96
        Assert.Equal(53772.96m, d.CalculaPrecioDeFormula(C, "P4A04", "PZA", "FUCA"));
        // lista P4F04 con el precio modificado 100: 100 * 0.9 = 90; con IVA = 104.4
        Assert.Equal(104.4m, d.CalcularPrecioDeLista(C, "P4A04", "PZA", "P4F04", 100, 116));
        // con el precio modificado 100.137: 100.137 * 0.9 = 90.1233; la política lo deja en 2 decimales, 90.12; con IVA = 104.5392
        Assert.Equal(104.5392m, d.CalcularPrecioDeLista(C, "P4A04", "PZA", "P4F04", 100.137m, 116));
        // PrecioSinImpuestos keeps the net result of the most recent call.
        Assert.Equal(90.12m, d.PrecioSinImpuestos);
    }

    [Fact]
    public void CalculaPreciosImpuestosConPrimerImpuestoGravable()
    {
        // The first tax, 408, is IEPS marked as gravable, the second, 416, is IVA, and 125.28 is
        // the tax-inclusive price.
        Articulo("P4A05", 100, 125.28m, 408, 416);
        var d = new DevuelvePrecios();
        // 125.28 / 1.16 = 108; 108 / 1.08 = 100; IEPS 8; IVA (100 + 8) * 16 % = 17.28
        Assert.True(d.CalculaPrecios_Impuestos(C, "P4A05", 125.28m, 0, 8, 16, true, false, false, 408, 416, 1));
        Assert.Equal(100m, d.PrecioSinImpuestos);
        Assert.Equal(125.28m, d.PrecioConImpuestos);
        // Check: 100 + 8 + 17.28 = 125.28; the registered taxes are amounts, not rates.
        Assert.Equal(8m, d.ImpuestoRegistrado1);
        Assert.Equal(17.28m, d.ImpuestoRegistrado2);
    }

    [Fact]
    public void CalcularPrecioConImpuestoRedondeaSegunParametros()
    {
        // The stored prices are zero, so the asserted results come from the 10.456 argument and
        // the article's 16 % IVA.
        Articulo("P4A06", 0, 0);
        var p = new PoliticasPrecios();
        // tblParametrosGenerales: antes de impuestos, 2 decimales, redondeo: 10.456 -> 10.46; IVA 16 % -> 12.1336
        Assert.Equal(12.1336m, p.CalcularPrecioConImpuesto(C, "P4A06", 10.456m, 0, 1));
        // The rounded net price is kept apart from the tax-inclusive result.
        Assert.Equal(10.46m, p.PrecioSinImpuesto);
    }

    [Fact]
    public void PrecioDescuentoYPrecioModificadoConImpuesto()
    {
        // The last-purchase cost of 55 is what CostoArticulo reports.
        Articulo("P4A07", 100, 116, cosUco: 55);
        // User P4U07 may grant a discount of up to 15 %.
        BaseDatos.Ejecuta("INSERT INTO tblUsuarios (COD_USU, MAX_DES) VALUES ('P4U07', 15)");
        var p = new PoliticasPrecios();
        decimal sin = 100;
        // 100 menos 10 % = 90; con IVA 16 % = 104.4; costo de última compra 55 * tipo de cambio 1
        Assert.True(p.PrecioDescuentoConImpuesto(C, "P4A07", "PZA", ref sin, 0, 10, true, 1));
        Assert.Equal(90m, p.PrecioSinImpuesto);
        Assert.Equal(104.4m, p.PrecioConImpuesto);
        Assert.Equal(55m, p.CostoArticulo);
        // nuevo precio 104.4 con IVA -> 90 sin IVA: 10 % de descuento, el usuario puede dar hasta 15 %
        Assert.True(p.PrecioModificadoConImpuesto(C, "P4U07", "P4A07", "PZA", 100, 0, 104.4m, true, false, 1));
        Assert.Equal(90m, p.PrecioSinImpuesto);
        Assert.Equal(104.4m, p.PrecioConImpuesto);
    }

    [Fact]
    public void ActualizarPreciosDesdeRecepcionPorNivelacion()
    {
        Articulo("P4A08", 90, 104.4m, margen: 25);
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, PRE_ART, PRE_IVA) VALUES ('P4A08', 'PZA', 2, 'P4L08', 85, 98.6)");
        // The array holds one purchase per column, with fields by row: 0 code, 1 unit, 2 empty, 3
        // cost and 11 "0". The second purchase's article is not in the catalog.
        string[,] compras = new string[12, 2];
        compras[0, 0] = "P4A08"; compras[1, 0] = "PZA"; compras[2, 0] = ""; compras[3, 0] = "75"; compras[11, 0] = "0";
        compras[0, 1] = "P4NOEXISTE"; compras[1, 1] = "PZA"; compras[2, 1] = ""; compras[3, 1] = "50"; compras[11, 1] = "0";
        // nivelación: 75 / (1 - 25/100) = 100; con IVA 16 % = 116; la lista 2 recibe el mismo precio
        ConParametros("ACT_PRECOM=1", () => new ControlPrecios().ActualizarPreciosDesdeRecepcion(C, ref compras));
        // The array comes back reshaped through ref. Column 1 holds the first purchase's new
        // prices in rows 9 (net) and 10 (with tax). Column 2 holds its list 2 entry, with list
        // number and price code in rows 7 and 8. Column 3 holds the unknown article.
        Assert.Equal(100m, Convert.ToDecimal(compras[9, 1]));
        Assert.Equal(116m, Convert.ToDecimal(compras[10, 1]));
        Assert.Equal("2", compras[7, 2]);
        Assert.Equal("P4L08", compras[8, 2]);
        Assert.Equal(116m, Convert.ToDecimal(compras[10, 2]));
        // el artículo que no está en el catálogo no hereda margen ni precios del renglón anterior
        Assert.Equal("P4NOEXISTE", compras[0, 3]);
        Assert.Equal(0m, Convert.ToDecimal(compras[4, 3]));
        Assert.Equal(0m, Convert.ToDecimal(compras[9, 3]));
        Assert.Equal(0m, Convert.ToDecimal(compras[10, 3]));
    }

    [Fact]
    public void PermitirDescuentoSegunElUsuario()
    {
        // P4U09 may discount up to 15 %, while P4U00 may not discount at all.
        BaseDatos.Ejecuta("INSERT INTO tblUsuarios (COD_USU, MAX_DES) VALUES ('P4U09', 15), ('P4U00', 0)");
        var d = new Descuentos();
        Assert.True(d.PermitirDescuento(C, "P4U09"));
        // A percentage equal to the user's maximum is allowed.
        Assert.True(d.PermitirPorcentajeDescuento(C, "P4U09", 15));
        Assert.False(d.PermitirDescuento(C, "P4U00"));
        // The refusal message is left on MensajeDevuelto.
        Assert.Equal("El usuario no puede otorgar descuentos", d.MensajeDevuelto);
    }

    [Fact]
    public void OfertaFueraDeHorarioDiaOFechaNoSeAplica()
    {
        Articulo("P4A11", 100, 116);
        DateTime ahora = DateTime.Now;
        // Flips today's flag to 0 in the Sunday-first string, since DayOfWeek counts Sunday as 0;
        // on a Wednesday (3) this gives "1110111".
        string hoyNo = "1111111".Remove((int)ahora.DayOfWeek, 1).Insert((int)ahora.DayOfWeek, "0");
        // Offer A starts an hour from now, offer B is switched off today and offer C ended
        // yesterday.
        Oferta("P4O11A", "P4A11", "PL*0.5", ahora.AddHours(1).ToString("HH:mm:ss"), ahora.AddHours(2).ToString("HH:mm:ss"));
        Oferta("P4O11B", "P4A11", "PL*0.6", dias: hoyNo);
        Oferta("P4O11C", "P4A11", "PL*0.7", hasta: ahora.AddDays(-1).ToString("yyyyMMdd"));
        // horario que cruza la medianoche (de hace una hora hasta hace dos horas del día siguiente): abarca ahora
        Oferta("P4O11D", "P4A11", "PL*0.8", ahora.AddHours(-1).ToString("HH:mm:ss"), ahora.AddHours(-2).ToString("HH:mm:ss"));
        var d = new DevuelvePrecios();
        string cliente = "";
        // sólo vale la de 80 %: 80; con IVA 16 % = 92.8
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A11", 1, "PZA", 1, 0, false, true));
        // Only offer D applies, so OfertaAplicada names it.
        Assert.Equal("P4O11D", d.OfertaAplicada);
        Assert.Equal(92.8m, d.PrecioConImpuestos);
    }

    [Fact]
    public void OfertaDeGrupoSoloParaSusClientes()
    {
        Articulo("P4A12", 100, 116);
        Oferta("P4O12", "P4A12", "PL*0.7");
        // The offer is restricted to group P4G12; both clients exist, but only P4C12 belongs to
        // the group.
        BaseDatos.Ejecuta("INSERT INTO tblOfertasAgr (CVE_OFR, COD_AGR, CAT_AGR) VALUES ('P4O12', 'P4G12', 1)",
                          "INSERT INTO tblGpoClientes (COD_AGR, COD_CLI) VALUES ('P4G12', 'P4C12')",
                          "INSERT INTO tblCatClientes (COD_CLI, NOM_CLI) VALUES ('P4C12', 'DEL GRUPO'), ('P4C13', 'FUERA DEL GRUPO')");
        var d = new DevuelvePrecios();
        string fuera = "P4C13", delGrupo = "P4C12";
        Assert.Equal(0, d.DevuelvePrecio(C, ref fuera, "P4A12", 1, "PZA", 1, 0, false, true));
        // Outside the group no offer applies, so the base price with IVA, 116, is returned.
        Assert.Equal(116m, d.PrecioConImpuestos);
        // 100 * 0.7 = 70; con IVA 16 % = 81.2
        Assert.Equal(0, d.DevuelvePrecio(C, ref delGrupo, "P4A12", 1, "PZA", 1, 0, false, true));
        Assert.Equal(81.2m, d.PrecioConImpuestos);
    }

    [Fact]
    public void ElMejorEntrePrecioPorVolumenYOferta()
    {
        Articulo("P4A13", 100, 116);
        // Three volume tiers, from 3, 6 and 12 pieces, at 90, 70 and 60 net.
        BaseDatos.Ejecuta("INSERT INTO tblPrecVolum (COD1_ART, COD_UND, CAN_VOL, PRE_ART, PRE_IVA) VALUES ('P4A13', 'PZA', 3, 90, 104.4), ('P4A13', 'PZA', 6, 70, 81.2), ('P4A13', 'PZA', 12, 60, 69.6)");
        Oferta("P4O13", "P4A13", "PL*0.8");
        var d = new DevuelvePrecios();
        string cliente = "";
        // 4 piezas: volumen desde 3 = 90, oferta = 80 -> 80; con IVA 92.8
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A13", 4, "PZA", 1, 0, false, true));
        Assert.Equal(92.8m, d.PrecioConImpuestos);
        // 8 piezas: volumen desde 6 = 70, oferta = 80 -> 70; con IVA 81.2
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A13", 8, "PZA", 1, 0, false, true));
        Assert.Equal(81.2m, d.PrecioConImpuestos);
        // CantidadPorVolumen reports the tier threshold used by the last call: 6 for 8 pieces.
        Assert.Equal(6m, d.CantidadPorVolumen);
    }

    [Fact]
    public void TruncaSegunParametrosEnLugarDeRedondear()
    {
        Articulo("P4A14", 0, 0);
        var p = new PoliticasPrecios();
        // truncado: 10.456 -> 10.45 (redondeado sería 10.46); IVA 16 % -> 12.122
        ConParametros("PRECIO_TRUNCAR=1", () => p.CalcularPrecioConImpuesto(C, "P4A14", 10.456m, 0, 1));
        Assert.Equal(10.45m, p.PrecioSinImpuesto);
        Assert.Equal(12.122m, p.PrecioConImpuesto);
    }

    [Fact]
    public void DescuentoMayorAlPermitidoSeRechaza()
    {
        Articulo("P4A15", 100, 116);
        BaseDatos.Ejecuta("INSERT INTO tblUsuarios (COD_USU, MAX_DES) VALUES ('P4U05', 5)");
        // Asking for 10 % against a 5 % limit is refused on its own.
        Assert.False(new Descuentos().PermitirPorcentajeDescuento(C, "P4U05", 10));
        var p = new PoliticasPrecios();
        // 116 -> 104.4 con IVA es 10 % de descuento; el usuario sólo puede dar 5 % (hasta 95 sin IVA)
        Assert.False(p.PrecioModificadoConImpuesto(C, "P4U05", "P4A15", "PZA", 100, 0, 104.4m, true, false, 1));
        // The refusal message is left on MensajeDevuelto.
        Assert.Equal("El descuento es mayor al permitido", p.MensajeDevuelto);
    }

    [Fact]
    public void FormulaConSimboloDesconocidoNoDaPrecio()
    {
        Articulo("P4A16", 100, 116);
        // List P4F16 stores a formula with the unknown symbol ZZ.
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, FOR_PRECIO) VALUES ('P4A16', 'PZA', 2, 'P4F16', 'PL*ZZ')");
        var d = new DevuelvePrecios();
        // The valid formula shows that the article itself prices normally: 100 × 0.9 = 90, or
        // 104.4 with IVA.
        Assert.Equal(104.4m, d.CalculaPrecioDeFormula(C, "P4A16", "PZA", "PL*0.9"));
        // An unknown symbol makes the formula methods return -1 instead of a price.
        Assert.Equal(-1m, d.CalculaPrecioDeFormula(C, "P4A16", "PZA", "PL*XX"));
        Assert.Equal(-1m, d.CalcularPrecioDeLista(C, "P4A16", "PZA", "P4F16", 100, 116));
    }

    [Fact]
    public void SinOfertasElPrecioDeListaNoEsOferta()
    {
        Articulo("P4A17", 100, 116);
        // List 2 holds 120 net, 139.2 with IVA.
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, PRE_ART, PRE_IVA) VALUES ('P4A17', 'PZA', 2, 'P4L17', 120, 139.2)");
        var d = new DevuelvePrecios();
        string cliente = "";
        // sin aplicar ofertas, lista básica: el precio de lista no es una oferta
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A17", "PZA", 1));
        // ArticuloEstaOfertado stays false when the price comes from the base list.
        Assert.False(d.ArticuloEstaOfertado);
        Assert.Equal(116m, d.PrecioConImpuestos);
        // lista 2: 120, no el precio base como si fuera oferta; con IVA 16 % = 139.2
        Assert.Equal(0, d.DevuelvePrecio(C, ref cliente, "P4A17", "PZA", 2));
        Assert.Equal(139.2m, d.PrecioConImpuestos);
    }

    [Fact]
    public void PreciosConCuotaFijaDeImpuesto()
    {
        // Tax 405 is a fixed amount of 5 (EN_IMPORTE 1, IMPTE_IMP 5) with no percentage.
        BaseDatos.Ejecuta("REPLACE INTO tblImpuestos (COD_IMP, DES_IMP, POR_IMP, EN_IMPORTE, IMPTE_IMP) VALUES (405, 'CUOTA 5', 0, 1, 5)");
        // The tax-inclusive price follows from 121 = 100 + 16 (IVA) + 5 (fixed amount).
        Articulo("P4A18", 100, 121, 416, 405);
        Oferta("P4O18", "P4A18", "PL*0.5");
        var d = new DevuelvePrecios();
        // la oferta también registra la cuota fija del segundo impuesto
        Assert.True(d.DevuelvePrecioDeOferta(C, "P4A18", "P4O18", ""));
        // The fixed amount does not scale with the 50 % offer.
        Assert.Equal(5m, d.ImpuestoRegistrado2);
        // lista grabada: 121 menos la cuota 5 = 116; 116 / 1.16 = 100; IVA 16, cuota 5
        Assert.True(d.DevuelvePrecioDeListaGrabado(C, "P4A18", 1, "PZA", 0));
        Assert.Equal(100m, d.PrecioSinImpuestos);
        Assert.Equal(121m, d.PrecioConImpuestos);
        Assert.Equal(16m, d.ImpuestoRegistrado1);
        Assert.Equal(5m, d.ImpuestoRegistrado2);
    }

    [Fact]
    public void PreciosConCadenaDSN()
    {
        Articulo("P4A19", 100, 116);
        BaseDatos.Ejecuta("INSERT INTO tblPrecios (COD1_ART, COD_UND, COD_LISTA, COD_PRECIO, FOR_PRECIO) VALUES ('P4A19', 'PZA', 2, 'P4F19', 'PL*0.9')",
                          "INSERT INTO tblCatClientes (COD_CLI, NOM_CLI, POR_DES, FEC_ING) VALUES ('P4C19', 'SIN FECHA DE ALTA', 10, '0000-00-00')");
        var d = new DevuelvePrecios();
        // la fórmula de la lista se lee por la fuente de datos ODBC: 100 * 0.9 = 90; con IVA 16 % = 104.4
        Assert.Equal(104.4m, d.CalcularPrecioDeLista("DSN=ps", "P4A19", "PZA", "P4F19", 100, 116));
        // cliente con la fecha de alta vacía: 100 menos su 10 % = 90; con IVA = 104.4
        string cliente = "P4C19";
        // The same DSN also serves the full price lookup on list 1.
        Assert.Equal(0, d.DevuelvePrecio("DSN=ps", ref cliente, "P4A19", "PZA", 1));
        Assert.Equal(104.4m, d.PrecioConImpuestos);
    }
}
