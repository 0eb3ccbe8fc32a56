/*
 * Plain data holder for a movement header, with totals stored as strings and its lines as
 * DetalleAlmacen items.
 */
using System.Web.UI;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

/// <summary>
/// Descripción breve de Movimientos
/// </summary>
public class Movimientos
{
    public string FOL_PEDIDO { get; set; }
    public string COD_CON { get; set; }
    public string COD_ALM { get; set; }
    public string ALM_REF { get; set; }
    public string SUC_REF { get; set; }
    public string SUM_CANT { get; set; }
    public string COST_TOT { get; set; }
    /// <summary>
    /// Stays null until assigned; nothing here creates the list.
    /// </summary>
    public List<DetalleAlmacen> renglones { get; set; }
}
