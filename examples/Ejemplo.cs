/*
 * Runs its steps in order, all with one connection string. If the article is not found, the
 * program prints that message and stops, because every later step needs the article. sArticulo is
 * passed by ref, so the price call gets whatever value DefinicionArticulo leaves in it.
 */
using System;
using System.Configuration;
using LandeTec;
using PS_ControlPrecios;
using Listas = BrireTro.BrireTro.Listas;

// Calls the three COM libraries as the point-of-sale program does: an article, its price, a discount and a SAT catalog.
// Arguments: [connection string] [article] [user]; the connection string defaults to CadenaDeConexion of the .config.
public class Ejemplo
{
    public static void Main(string[] args)
    {
        // If the key is missing from appSettings this yields null, and that null is then passed on
        // to every call.
        string sCadena = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["CadenaDeConexion"];
        string sArticulo = args.Length > 1 ? args[1] : "EJ-001";
        string sUsuario = args.Length > 2 ? args[2] : "CAJA1";

        Articulo articulo = new Articulo();
        if (!articulo.DefinicionArticulo(sCadena, ref sArticulo))
        {
            Console.WriteLine(articulo.MensajeDevuelto);
            return;
        }
        Console.WriteLine("Artículo: " + articulo.CodigoPrincipalArticulo + " " + articulo.Descripcion1Articulo + ", unidad " + articulo.UnidadBaseArticulo +
                          ", impuesto " + articulo.PorcentajeImpuesto1 + " %");

        DevuelvePrecios precios = new DevuelvePrecios();
        string sCliente = "PUBLIC";
        // Prices are asked for the fixed client "PUBLIC" in the article's base unit.
        precios.DevuelvePrecio(sCadena, ref sCliente, sArticulo, articulo.UnidadBaseArticulo, 1);
        Console.WriteLine("Precio: " + precios.PrecioSinImpuestos + " sin impuestos, " + precios.PrecioConImpuestos + " con impuestos " + precios.MensajeDevuelto);

        Descuentos descuentos = new Descuentos();
        // Two percentages are tried for the same user. When one is refused, the component's
        // MensajeDevuelto is printed in place of "permitido".
        foreach (decimal cDescuento in new decimal[] { 5, 15 })
            Console.WriteLine("Descuento de " + cDescuento + " % por " + sUsuario + ": " +
                              (descuentos.PermitirPorcentajeDescuento(sCadena, sUsuario, cDescuento) ? "permitido" : descuentos.MensajeDevuelto));

        string[,] monedas = null;
        new BrireTro.BrireTro().RegresaTablasCFDI(ref monedas, Listas.Monedas, 40);
        Console.WriteLine("Monedas del SAT:");
        // Each entry is a column of the two-dimensional array, so the loop walks the second
        // dimension and prints rows 0 and 1 of each entry.
        for (int i = 0; i < monedas.GetLength(1); i++)
            Console.WriteLine("  " + monedas[0, i] + " " + monedas[1, i]);
    }
}
