/*
 * Runs setup SQL and single-value queries for the tests against the test database; each call opens
 * a connection of its own and disposes it before returning.
 */
using MySql.Data.MySqlClient;

// The tests' own access to the database that setup.sh creates and loads with db/schema.sql.
static class BaseDatos
{
    public const string Cadena = "Data Source=127.0.0.1;Port=3306;Database=ps;User Id=ps;Password=ps;SslMode=None;";

    /// <summary>
    /// Statements run in the order given on one connection; the first one that fails throws, and
    /// the ones after it are not run.
    /// </summary>
    public static void Ejecuta(params string[] sentencias)
    {
        using (var cxn = new MySqlConnection(Cadena))
        {
            cxn.Open();
            foreach (string s in sentencias)
                new MySqlCommand(s, cxn).ExecuteNonQuery();
        }
    }

    public static string Valor(string sentencia)
    {
        using (var cxn = new MySqlConnection(Cadena))
        {
            cxn.Open();
            object o = new MySqlCommand(sentencia, cxn).ExecuteScalar();
            return o == null ? null : o.ToString();
        }
    }
}
