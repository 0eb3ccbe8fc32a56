using System.Globalization;
using System.Threading;
using Newtonsoft.Json;

/// <summary>
/// Traspaso de almacén (SALM) o regreso de mercancía de un Movimientos en JSON
/// </summary>
public class WS_Traspasos : IWS_Traspasos
{
    public string GeneraTraspaso(string json)
    {
        //clsTraspasos lee las fechas de la base de datos como dd/MM/yyyy
        CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
        // es-MX lets day-first dates parse. finally puts the previous culture back even when the
        // traspaso throws, so it does not carry over to later requests.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-MX");
        try
        {
            Movimientos m = JsonConvert.DeserializeObject<Movimientos>(json);
            clsTraspasos t = new clsTraspasos();
            t.Generatraspaso(m);
            return JsonConvert.SerializeObject(new { t.REF_MOV, t.COS_TOT });
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = cultura;
        }
    }
}
