/*
 * Plain data holder for one movement line; every field is a string property with no checks, and
 * Movimientos groups these lines in its renglones list.
 */
using System.Web.UI;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;

/// <summary>
/// Descripción breve de DetalleAlmacen
/// </summary>
public class DetalleAlmacen
{
    public string NUM_MOV { get; set; }
    public string REF_MOV { get; set; }
    public string COD_ALM { get; set; }
    public string COD1_ART { get; set; }
    /// <summary>
    /// Costs, quantities and dates are kept as text, so callers must convert them.
    /// </summary>
    public string COS_UNI { get; set; }
    public string ALM_REF { get; set; }
    public string COD_USU { get; set; }
    public string COD_UND { get; set; }
    public string FOL_GRL { get; set; }
    public string CAN_REN { get; set; }
    public string EQV_UND { get; set; }
    public string SUC_REF { get; set; }
    public string TC_ART { get; set; }
    public string NUM_LOT { get; set; }
    public string FEC_CAD { get; set; }
    public string NUM_PEDIM { get; set; }
    public string FEC_PEDIM { get; set; }
}
