/*
 * Xunit tests for two rule classes: ValidacionArticulo.AplicaAlDia, which matches seven weekday
 * flags against a date, and PoliticasPrecios, which recalculates prices with and without tax and
 * truncates amounts. The assembly attribute turns off parallel runs for the whole test assembly,
 * so test classes run one at a time; the transfer tests depend on this because they rewrite shared
 * database rows such as the folios.
 */
using System;
using LandeTec;
using PS_ControlPrecios;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Reglas
{
    [Fact]
    public void AplicaAlDiaSoloElDiaMarcado()
    {
        // The base date falls on a Monday, so flag index d lines up with base date plus d days;
        // the test shows the seven flags run Monday to Sunday.
        var v = new ValidacionArticulo();
        DateTime lunes = new DateTime(2026, 12, 7);
        for (int dia = 0; dia < 7; dia++)
        {
            // Exactly one flag is set per pass, so each of the 7 x 7 checks expects true only on
            // the diagonal.
            byte[] f = new byte[7];
            f[dia] = 1;
            for (int d = 0; d < 7; d++)
                Assert.Equal(d == dia, v.AplicaAlDia(f[0], f[1], f[2], f[3], f[4], f[5], f[6], lunes.AddDays(d)));
        }
    }

    [Fact]
    public void RecalcularAntesDeImpuestosRedondeaYSumaImpuestos()
    {
        var p = new PoliticasPrecios();
        // 10.456 a 2 decimales = 10.46; IVA 16 % = 1.6736 -> 12.1336
        p.RecalcularPorParametros(0, false, false, 2, 16, 0, 10.456m, 0, 0, 1, 0, 0, 0, 0);
        // Only the base is rounded to two decimals; the tax is taken on the rounded 10.46 and the
        // four-decimal total is left unrounded.
        Assert.Equal(10.46m, p.PrecioSinImpuesto);
        Assert.Equal(12.1336m, p.PrecioConImpuesto);
    }

    [Fact]
    public void RecalcularConPrimerImpuestoGravable()
    {
        var p = new PoliticasPrecios();
        // IEPS 8 % sobre 100 = 8; IVA 16 % sobre 108 = 17.28 -> 125.28
        p.RecalcularPorParametros(0, false, true, 2, 8, 16, 100m, 0, 0, 1, 0, 0, 0, 0);
        Assert.Equal(125.28m, p.PrecioConImpuesto);
        // y de regreso, desde el precio con impuestos
        p.RecalcularPorParametros(1, false, true, 2, 8, 16, 0, 125.28m, 0, 1, 0, 0, 0, 0);
        // Rounding to four places compares the value and ignores any trailing digits left by
        // dividing both taxes back out of 125.28.
        Assert.Equal(100m, Math.Round(p.PrecioSinImpuesto, 4));
    }

    [Fact]
    public void RecalcularDespuesDeImpuestosSacaElPrecioBase()
    {
        var p = new PoliticasPrecios();
        // 116 con IVA 16 % -> 100 sin impuestos
        p.RecalcularPorParametros(1, false, false, 2, 16, 0, 0, 116m, 0, 1, 0, 0, 0, 0);
        // With the first argument 1, the price with tax is the input: 116 / 1.16 = 100.
        Assert.Equal(100m, p.PrecioSinImpuesto);
        Assert.Equal(116m, p.PrecioConImpuesto);
        // el precio con impuestos es la base: 116.004 a 2 decimales = 116 -> 100
        p.RecalcularPorParametros(1, false, false, 2, 16, 0, 0, 116.004m, 0, 1, 0, 0, 0, 0);
        Assert.Equal(116m, p.PrecioConImpuesto);
        Assert.Equal(100m, p.PrecioSinImpuesto);
        // truncado: 116.009 -> 116 -> 100
        p.RecalcularPorParametros(1, true, false, 2, 16, 0, 0, 116.009m, 0, 1, 0, 0, 0, 0);
        Assert.Equal(116m, p.PrecioConImpuesto);
        Assert.Equal(100m, p.PrecioSinImpuesto);
    }

    [Fact]
    public void TruncarImporteNoRedondea()
    {
        Assert.Equal(1.99m, PoliticasPrecios.TruncarImporte(1.999m, 2));
        // Truncation goes toward zero, so a negative amount becomes -1.99 and not -2.00.
        Assert.Equal(-1.99m, PoliticasPrecios.TruncarImporte(-1.999m, 2));
        Assert.Equal(3m, PoliticasPrecios.TruncarImporte(3.9m, 0));
    }
}
