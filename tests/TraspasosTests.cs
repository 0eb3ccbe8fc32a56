/*
 * Integration tests that send JSON transfer requests to WS_Traspasos and then read the database to
 * check the results: headers, rows, cost layers, stock per warehouse and per article, average cost
 * and folio counters. The helpers seed the articles, stock and layers with raw SQL through
 * BaseDatos. Each test first resets the folio counters with Folios, builds and sends one request
 * with Genera, then reads values back with Num or BaseDatos.Valor. All the tests share the same
 * tables. They rely on having distinct article codes and on the assembly running tests one at a
 * time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// El servicio de traspasos (WS_Traspasos) sobre clsTraspasos.Generatraspaso, con almacenes TA1/TA2 y artículos TRA*.
public class TraspasosTests
{
    // Artículo en piezas con su existencia en el almacén y, si la tiene, una capa de entrada (EALM) a ese costo que caduca el 31/12/2030.
    static void Articulo(string cod, string alm, decimal exi, decimal costo)
    {
        // INSERT IGNORE lets every call seed TA1 without failing once the warehouse exists; TA2 is
        // never inserted.
        BaseDatos.Ejecuta(
            "INSERT IGNORE INTO tblCatAlmacenes (COD_ALM) VALUES ('TA1')",
            "INSERT INTO tblCatArticulos (COD1_ART,DES1_ART,COD_IMP,IMP2_ART,COD_MON,EXI_ACT) VALUES ('" + cod + "','" + cod + "',0,0,1," + exi + ")",
            "INSERT INTO tblUndCosPreArt (COD1_ART,COD_UND,EQV_UND,COS_PRO) VALUES ('" + cod + "','PZA',1," + costo + ")",
            "INSERT INTO tblExiPorAlmacen (COD1_ART,COD_ALM,EXI_ALM) VALUES ('" + cod + "','" + alm + "'," + exi + ")");
        // Articles seeded with zero stock get no cost layer, which the tests for packages, boxes
        // and returns rely on. The layer's reference 'ENT' + code is what the first test queries.
        if (exi > 0)
            BaseDatos.Ejecuta("INSERT INTO tblCostos (REF_MOV,FEC_MOV,COD1_ART,CAN_ART,COS_UNI,SAL_ART,EXI_ART,COD_MON,TIP_CAM,TIP_MOV,COD_ALM,COD_UND,EQV_UND,NUM_LOT,FEC_CAD,NUM_PEDIM,FEC_PEDIM) VALUES ('ENT" + cod + "','2024-01-01','" + cod + "'," + exi + "," + costo + ",0," + exi + ",1,1,'EALM','" + alm + "','PZA',1,'','2030-12-31','','1800-01-01')");
    }

    // Los folios de TALM/RMER (tblConceptos) y de SALM/EALM (tblTipoConcepto) a partir de 'folio', sin serie extra.
    static void Folios(string folio)
    {
        // AGOTADO=0 and an empty FOL_EXTRA undo what SerieAgotadaPasaALaSerieExtra leaves behind,
        // so each test starts from known folios.
        BaseDatos.Ejecuta(
            "UPDATE tblConceptos SET FOL_CON='" + folio + "',FOL_EXTRA='',AGOTADO=0 WHERE COD_CON IN ('TALM','RMER')",
            "UPDATE tblTipoConcepto SET FOL_TIP='" + folio + "',FOL_EXTRA='',AGOTADO=0 WHERE COD_TIP IN ('SALM','EALM')");
    }

    /// <summary>
    /// Builds a request with a single row. The header warehouse (alm) and the row warehouse
    /// (almRen) can differ, the destination is always TA2, and numbers are sent as strings. The
    /// request is serialized to JSON, and the service's JSON reply is parsed; the tests read
    /// REF_MOV and COS_TOT from it.
    /// </summary>
    static JObject Genera(string con, string alm, string almRen, string art, decimal can, decimal costo, string usu = "PISO", string und = "PZA")
    {
        var m = new Movimientos
        {
            FOL_PEDIDO = "P1", COD_CON = con, COD_ALM = alm, ALM_REF = "TA2", SUC_REF = "", SUM_CANT = can.ToString(), COST_TOT = (can * costo).ToString(),
            renglones = new List<DetalleAlmacen> { new DetalleAlmacen {
                COD_ALM = almRen, COD1_ART = art, CAN_REN = can.ToString(), COS_UNI = costo.ToString(), ALM_REF = "TA2", COD_USU = usu, COD_UND = und,
                EQV_UND = "1", SUC_REF = "", TC_ART = "1", NUM_LOT = "", FEC_CAD = "1800-01-01", NUM_PEDIM = "", FEC_PEDIM = "1800-01-01" } }
        };
        return JObject.Parse(new WS_Traspasos().GeneraTraspaso(JsonConvert.SerializeObject(m)));
    }

    /// <summary>
    /// BaseDatos.Valor returns a string here. Convert.ToDecimal turns a null string into 0, so a
    /// missing row reads the same as a stored zero.
    /// </summary>
    static decimal Num(string sentencia) => Convert.ToDecimal(BaseDatos.Valor(sentencia));

    /// <summary>
    /// When there is no branch code, the expected references are just the concept plus the folio.
    /// </summary>
    static string Sucursal() => BaseDatos.Valor("SELECT COD_SUCU FROM tblParametrosGenerales") ?? "";

    [Fact]
    public void TraspasoSacaExistenciaYCapasDelAlmacenOrigen()
    {
        Folios("0000100");
        Articulo("TRA1", "TA1", 10, 5);
        // The request uses SALM, but the movement is filed under concept TALM, as the expected
        // reference shows.
        JObject r = Genera("SALM", "TA1", "TA1", "TRA1", 4, 5);

        string refMov = (string)r["REF_MOV"];
        Assert.Equal(Sucursal() + "TALM0000100", refMov);
        Assert.Equal(20m, (decimal)r["COS_TOT"]); // 4 piezas de la capa a 5.00
        Assert.Equal("TALM TA1 TA2 1 4", BaseDatos.Valor("SELECT CONCAT_WS(' ',COD_CON,COD_ALM,ALM_REF,NUM_REN,SUM_CAN+0e0) FROM tblGralAlmacen WHERE REF_MOV='" + refMov + "'"));
        Assert.Equal(20m, Num("SELECT COS_TOT FROM tblGralAlmacen WHERE REF_MOV='" + refMov + "'"));
        Assert.Equal("TRA1 TA1 4 5 2030-12-31", BaseDatos.Valor("SELECT CONCAT_WS(' ',COD1_ART,COD_ALM,CAN_REN+0e0,COS_UNI+0e0,FEC_CAD) FROM tblRenAlmacen WHERE REF_MOV='" + refMov + "'"));
        // The entry layer drops from 10 to 6, and tblAdicionalCapas records that the 4 pieces
        // leaving came from layer ENTTRA1.
        Assert.Equal(6m, Num("SELECT EXI_ART FROM tblCostos WHERE REF_MOV='ENTTRA1'"));
        Assert.Equal(4m, Num("SELECT CAN_SAL FROM tblAdicionalCapas WHERE REF_SAL='" + refMov + "' AND REF_ENT='ENTTRA1'"));
        Assert.Equal(6m, Num("SELECT EXI_ACT FROM tblCatArticulos WHERE COD1_ART='TRA1'"));
        Assert.Equal(6m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA1' AND COD_ALM='TA1'"));
        // el folio del concepto y el del tipo avanzan uno, por el movimiento
        Assert.Equal("0000101", BaseDatos.Valor("SELECT FOL_CON FROM tblConceptos WHERE COD_CON='TALM'"));
        // The folio keeps its zero padding when it advances: 0000100 becomes 0000101.
        Assert.Equal("0000101", BaseDatos.Valor("SELECT FOL_TIP FROM tblTipoConcepto WHERE COD_TIP='SALM'"));
    }

    [Fact]
    public void RegresoEntraConCapaExistenciaYCostoPromedio()
    {
        Folios("0000300");
        Articulo("TRA2", "TA1", 2, 4);
        // The username contains an apostrophe, so the row's insert has to carry the quote through.
        JObject r = Genera("EALM", "TA1", "TA1", "TRA2", 3, 7, "D'ANGELO");

        string refMov = (string)r["REF_MOV"];
        Assert.Equal(Sucursal() + "RMER0000300", refMov);
        Assert.Equal("RMER 3", BaseDatos.Valor("SELECT CONCAT_WS(' ',COD_CON,SUM_CAN+0e0) FROM tblGralAlmacen WHERE REF_MOV='" + refMov + "'"));
        // el usuario con apostrofo se guarda tal cual en el renglón
        Assert.Equal("TRA2 TA1 3 7 D'ANGELO", BaseDatos.Valor("SELECT CONCAT_WS(' ',COD1_ART,COD_ALM,CAN_REN+0e0,COS_UNI+0e0,COD_USU) FROM tblRenAlmacen WHERE REF_MOV='" + refMov + "'"));
        Assert.Equal("EALM TA1 3 7", BaseDatos.Valor("SELECT CONCAT_WS(' ',TIP_MOV,COD_ALM,EXI_ART+0e0,COS_UNI+0e0) FROM tblCostos WHERE REF_MOV='" + refMov + "'"));
        // Stock rises 2 + 3 = 5, and a new EALM layer of 3 pieces at 7.00 is created.
        Assert.Equal(5m, Num("SELECT EXI_ACT FROM tblCatArticulos WHERE COD1_ART='TRA2'"));
        Assert.Equal(5m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA2' AND COD_ALM='TA1'"));
        // (2 x 4.00 + 3 x 7.00) / 5 = 5.80
        Assert.Equal(5.8m, Num("SELECT COS_PROM FROM tblPromedios WHERE COD1_ART='TRA2' AND FEC_PROM=CURDATE()"));
        Assert.Equal(5.8m, Num("SELECT COS_PRO FROM tblUndCosPreArt WHERE COD1_ART='TRA2'"));
    }

    [Fact]
    public void RegresosSeguidosTomanCadaUnoSuFolio()
    {
        Folios("0000400");
        Articulo("TRA6", "TA1", 0, 0);
        string suc = Sucursal();
        // Both RMER and EALM start at 0000400, so the i-th return expects folio 000040i in both
        // series. Building the string this way only works for i below 10.
        for (int i = 0; i < 2; i++)
        {
            string refMov = (string)Genera("EALM", "TA1", "TA1", "TRA6", 1, 7)["REF_MOV"];
            Assert.Equal(suc + "RMER000040" + i, refMov);
            // el renglón apunta al encabezado de su propio regreso
            Assert.Equal(suc + "EALM000040" + i + " 1", BaseDatos.Valor("SELECT CONCAT_WS(' ',g.FOL_GRL,g.NUM_MOV=r.NUM_MOV) FROM tblGralAlmacen g JOIN tblRenAlmacen r ON r.REF_MOV=g.REF_MOV AND r.FOL_GRL=g.FOL_GRL WHERE g.REF_MOV='" + refMov + "'"));
        }
    }

    [Fact]
    public void PaqueteDependienteMueveSusComponentes()
    {
        Folios("0000500");
        Articulo("TRAP", "TA1", 0, 0);
        Articulo("TRA3", "TA1", 10, 3);
        Articulo("TRA8", "TA1", 10, 1);
        // ES_DEPEND=1 marks TRAP as a dependent package of 2 TRA3 and 1 TRA8.
        BaseDatos.Ejecuta("INSERT INTO tblEncPaquetes (COD1_PAQ,ES_DEPEND) VALUES ('TRAP',1)",
                          "INSERT INTO tblRenPaquetes (COD1_PAQ,COD1_ART,CAN_ART,COD_UND) VALUES ('TRAP','TRA3',2,'PZA'),('TRAP','TRA8',1,'PZA')");
        JObject r = Genera("SALM", "TA1", "TA1", "TRAP", 2, 6);

        // 2 paquetes de 2 piezas de TRA3 y 1 de TRA8: salen 4 piezas de TRA3 a 3.00 y 2 de TRA8 a 1.00
        Assert.Equal(14m, (decimal)r["COS_TOT"]);
        Assert.Equal("TRA3 4,TRA8 2", BaseDatos.Valor("SELECT GROUP_CONCAT(CONCAT_WS(' ',COD1_ART,CAN_REN+0e0) ORDER BY COD1_ART) FROM tblRenAlmacen WHERE REF_MOV='" + (string)r["REF_MOV"] + "'"));
        Assert.Equal(6m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA3' AND COD_ALM='TA1'"));
        Assert.Equal(8m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA8' AND COD_ALM='TA1'"));
        // The package itself stays at 0; only its components move.
        Assert.Equal(0m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRAP' AND COD_ALM='TA1'"));
    }

    [Fact]
    public void TraspasoEnCajasSinCapasSaleEnPiezas()
    {
        Folios("0000600");
        Articulo("TRA7", "TA1", 0, 2);
        BaseDatos.Ejecuta("INSERT INTO tblUndCosPreArt (COD1_ART,COD_UND,EQV_UND,COS_PRO) VALUES ('TRA7','CAJ',12,24)");
        JObject r = Genera("SALM", "TA1", "TA1", "TRA7", 2, 24, und: "CAJ");

        // 2 cajas de 12 sin capas de costo: el renglón lleva 24 piezas
        Assert.Equal("PZA 24 1", BaseDatos.Valor("SELECT CONCAT_WS(' ',COD_UND,CAN_REN+0e0,EQV_UND+0e0) FROM tblRenAlmacen WHERE REF_MOV='" + (string)r["REF_MOV"] + "'"));
        // With no layers, the exit still posts and stock goes negative: 0 - 24 = -24.
        Assert.Equal(-24m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA7' AND COD_ALM='TA1'"));
    }

    [Fact]
    public void SerieAgotadaPasaALaSerieExtra()
    {
        Folios("0000700");
        // After the reset, TALM is set to 99 with extra series B001, and SALM is set to 99 with no
        // extra series.
        BaseDatos.Ejecuta("UPDATE tblConceptos SET FOL_CON='99',FOL_EXTRA='B001' WHERE COD_CON='TALM'",
                          "UPDATE tblTipoConcepto SET FOL_TIP='99' WHERE COD_TIP='SALM'");
        Articulo("TRA4", "TA1", 5, 2);
        JObject r = Genera("SALM", "TA1", "TA1", "TRA4", 1, 2);

        Assert.Equal(Sucursal() + "TALM99", (string)r["REF_MOV"]);
        // la serie de TALM sigue en su folio extra; la de SALM, sin extra, queda agotada
        Assert.Equal("B001", BaseDatos.Valor("SELECT FOL_CON FROM tblConceptos WHERE COD_CON='TALM'"));
        // After folio 99 is used, the test expects SALM, which has no extra series, to keep 99 and
        // be flagged exhausted.
        Assert.Equal("99 1", BaseDatos.Valor("SELECT CONCAT_WS(' ',FOL_TIP,AGOTADO) FROM tblTipoConcepto WHERE COD_TIP='SALM'"));
    }

    [Fact]
    public void RegresoAAlmacenFueraDelCatalogoSumaAlDelMovimiento()
    {
        Folios("0000900");
        Articulo("TRA5", "TA1", 0, 0);
        // TAX is seeded with a zero stock row, so any amount wrongly added to the row's warehouse
        // would show up.
        BaseDatos.Ejecuta("INSERT INTO tblExiPorAlmacen (COD1_ART,COD_ALM,EXI_ALM) VALUES ('TRA5','TAX',0)");
        Genera("EALM", "TA1", "TAX", "TRA5", 3, 7);

        // The return adds to the header warehouse TA1, and the cost layer is also placed in TA1.
        Assert.Equal(3m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA5' AND COD_ALM='TA1'"));
        Assert.Equal(0m, Num("SELECT EXI_ALM FROM tblExiPorAlmacen WHERE COD1_ART='TRA5' AND COD_ALM='TAX'"));
        Assert.Equal(3m, Num("SELECT EXI_ACT FROM tblCatArticulos WHERE COD1_ART='TRA5'"));
        Assert.Equal("TA1", BaseDatos.Valor("SELECT COD_ALM FROM tblCostos WHERE COD1_ART='TRA5'"));
    }
}
