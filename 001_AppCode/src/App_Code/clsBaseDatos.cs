/*
 * Runs SQL against a MySQL or SQL Server database, chosen by the DataBaseType app setting. It
 * offers three calls: ejecuta for commands, datatableBD for tables and stringValor for a single
 * value. The constructor fixes the connection kind. After that, each public call branches on
 * whether cxnMySQL holds a connection string. If it does, a private helper opens a new
 * MySqlConnection for that call. If not, the shared DbConnection fields are opened and closed
 * around the command by abreConexion and cerrarConexion. Parametros binds caller values on both
 * paths, and mensaje keeps the last statement or error text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using MySql.Data.MySqlClient;


public class clsBaseDatos
{
	/// <summary>
	/// Static, so every instance shares them. Each constructor call overwrites both values, and the
	/// last one built wins.
	/// </summary>
	public static string cxnBD= "", tipo = "";

    /// <summary>
    /// Holds an OdbcConnection for a DSN string, a MySqlConnection for any other MySQL string, or
    /// the connection ConexionBD creates. It is the MySQL connection used on the shared-connection
    /// path.
    /// </summary>
    private DbConnection conexionMySQL = new OdbcConnection();
    /// <summary>
    /// Used only for its connection string. The non-DSN MySQL branch is the only place that sets
    /// it, and a non-empty value sends ejecuta, datatableBD and stringValor to the per-call
    /// helpers.
    /// </summary>
    private MySqlConnection cxnMySQL = new MySqlConnection();

    private SqlConnection conexionMSSQL = new SqlConnection();

    private string sNombreBD;

    /// <summary>
    /// Before a shared-connection call it holds the statement. After a failure it holds the
    /// exception text plus the statement. The per-call helpers first reset it to "".
    /// </summary>
    internal string mensaje; //para leerse al ejecutar cualquier consulta

    public clsBaseDatos()
    {
        switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
        {
            case "MySQL":
                tipo = "MySQL";        
                cxnBD = ConfigurationSettings.AppSettings["connStringMySQL"].ToString();
                // A case-insensitive "DSN" prefix keeps the OdbcConnection and leaves cxnMySQL
                // empty. A string such as "Server=...;Database=..." goes to the else branch
                // instead.
                if (cxnBD.Substring(0, 3).ToUpper() == "DSN")
                    conexionMySQL.ConnectionString = ConfigurationSettings.AppSettings["connStringMySQL"].ToString();
                else
                {
                    // Setting this string sends later calls to the per-call helpers. The
                    // MySqlConnection built next also gives TestConexion something it can open.
                    cxnMySQL.ConnectionString = ConfigurationSettings.AppSettings["connStringMySQL"].ToString();
                    conexionMySQL = new MySqlConnection(cxnMySQL.ConnectionString);
                }
                break;
            case "MSSQL":
                tipo = "MSSQL";
                conexionMSSQL.ConnectionString = ConfigurationSettings.AppSettings["connStringMSSQL"].ToString();
                cxnBD = conexionMSSQL.ConnectionString;
                break;
        }
    }

    /// <summary>
    /// Replaces the MySQL connection with one from the ODBC provider factory, whatever DataBaseType
    /// says. It opens the connection once, only to read its database name into sNombreBD. A failure
    /// is written to mensaje instead of being thrown. cxnMySQL is left unchanged, so if it already
    /// holds a string the public methods keep using it.
    /// </summary>
    public void ConexionBD(string conexion)
    {
        string cadena = conexion;
        conexionMySQL = null;
        DbProviderFactory fabrica = null;
        fabrica = DbProviderFactories.GetFactory("System.Data.Odbc"); //Para conectarnos a la BD de otras empresas, debe ser con DSN. [07/Mayo/2009]
        conexionMySQL = fabrica.CreateConnection();
        conexionMySQL.ConnectionString = cadena;
        try
        {
            conexionMySQL.Open();
            //Se leera el nombre de la base de datos de la conexión al ODBC que se esta usando como parámetro
            sNombreBD = conexionMySQL.Database.ToString();
            conexionMySQL.Close();
        }
        catch (Exception ex)
        {
            mensaje = ex.Message + " --- " + ex.InnerException;
            conexionMySQL.Close();
        }
    }

    /// <summary>
    /// Returns "S" if the shared connection for the configured type opens and closes, and "N" on
    /// any exception. The exception detail is not stored.
    /// </summary>
    public string TestConexion()
    {
        try
        {
            abreConexion();
            cerrarConexion();
        }
        catch (Exception ex)
        {
            return "N";
        }
        return "S";
    }

    /// <summary>
    /// Checks State every 500 ms until it reports Open. Each command on this path gets a connection
    /// opened just for it, paired with cerrarConexion.
    /// </summary>
    private void abreConexion()
    {
        switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
        {
            case "MySQL":
                conexionMySQL.Open();
                while (conexionMySQL.State != System.Data.ConnectionState.Open)
                {
                    Thread.Sleep(500);
                }
                break;
            case "MSSQL":
                conexionMSSQL.Open();
                while (conexionMSSQL.State != System.Data.ConnectionState.Open)
                {
                    Thread.Sleep(500);
                }
                break;
        }
    }

    /// <summary>
    /// Waits in 500 ms steps for Closed, so the next abreConexion starts from a closed connection.
    /// </summary>
    private void cerrarConexion()
    {
        switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
        {
            case "MySQL":
                conexionMySQL.Close();
                while (conexionMySQL.State != System.Data.ConnectionState.Closed)
                {
                    Thread.Sleep(500);
                }
                break;
            case "MSSQL":
                conexionMSSQL.Close();
                while (conexionMSSQL.State != System.Data.ConnectionState.Closed)
                {
                    Thread.Sleep(500);
                }
                break;
        }
    }

    /// <summary>
    /// An empty statement returns false without touching the database. On the shared path the
    /// result is true once ExecuteNonQuery returns, whatever the affected row count. Guarda, on the
    /// per-call path, needs at least one affected row.
    /// </summary>
    public bool ejecuta(string cadena, params object[] valores)
    {
        // Set before running, so on success mensaje still holds the statement.
        mensaje = cadena;
        bool bReturn = false;
        if (cadena.Length > 0)
        {
            if (cxnMySQL.ConnectionString != "")
                bReturn = Guarda(cadena, valores);
            else
            {
                DbCommand comando = null;
                switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
                {
                    case "MySQL":
                        comando = conexionMySQL.CreateCommand();
                        break;
                    case "MSSQL":
                        comando = conexionMSSQL.CreateCommand();
                        break;
                }
                comando.CommandText = cadena;
                Parametros(comando, valores);
                try
                {
                    abreConexion();
                    comando.ExecuteNonQuery();
                    bReturn = true;
                }
                catch (Exception ex)
                {
                    mensaje = ex.Message + " --- " + ex.InnerException + " --- " + cadena;
                    bReturn = false;
                }
                finally
                {
                    cerrarConexion();
                }
            }
        }
        return bReturn;
    }

    /// <summary>
    /// On the shared path nothing is caught, so query errors reach the caller. On the per-call path
    /// errors are caught, and a table comes back with the error in mensaje.
    /// </summary>
    public DataTable datatableBD(string sentencia, params object[] valores)
    {
        DataTable tabla;
        {
            if (cxnMySQL.ConnectionString != "")
                tabla = DatosDataTableMysql(sentencia, valores);
            else
            {
                mensaje = sentencia;
                DbDataAdapter adapter;
                DbProviderFactory fabrica = null;
                // This local hides the static tipo. It builds the provider name:
                // "System.Data.Odbc" for MySQL or "System.Data.SqlClient" for MSSQL.
                string tipo = "System.Data.";
                switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
                {
                    case "MySQL":
                        tipo += "Odbc";
                        break;
                    case "MSSQL":
                        tipo += "SqlClient";
                        break;
                }

                fabrica = DbProviderFactories.GetFactory(tipo);

                DbCommand comando = null;
                comando = fabrica.CreateCommand();
                comando.CommandText = sentencia;
                switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
                {
                    case "MySQL":
                        comando.Connection = conexionMySQL;
                        break;
                    case "MSSQL":
                        comando.Connection = conexionMSSQL;
                        break;
                }
                Parametros(comando, valores);

                adapter = fabrica.CreateDataAdapter();
                adapter.SelectCommand = comando;
                tabla = new DataTable();
                // Fill opens a closed connection and closes it again afterwards, so no
                // abreConexion call is needed here.
                adapter.Fill(tabla);
            }
        }
        return tabla;
    }

    /// <summary>
    /// Returns the first column of the last row read, as text. Rows 5 and 7 give "7", while no rows
    /// or a DBNull give "". Errors are caught, leaving "" and the error in mensaje.
    /// </summary>
    public string stringValor(string sentencia, params object[] valores)
    {
        string cadResultado = "";
        if (cxnMySQL.ConnectionString != "")
            cadResultado = stringMy(sentencia, valores);
        else
        {
            mensaje = sentencia;
            DbCommand comando = null;
            switch (ConfigurationSettings.AppSettings["DataBaseType"].ToString())
            {
                case "MySQL":
                    comando = conexionMySQL.CreateCommand();
                    break;
                case "MSSQL":
                    comando = conexionMSSQL.CreateCommand();
                    break;
            }
            comando.CommandText = sentencia;
            Parametros(comando, valores);
            try
            {
                abreConexion();
                DbDataReader reader;
                reader = comando.ExecuteReader();
                while (reader.Read())
                    cadResultado = reader.GetValue(0).ToString(); ;
            }
            catch (Exception ex)
            {
                mensaje = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
                cadResultado = "";
            }
            finally
            {
                cerrarConexion();
            }
        }
        return cadResultado;
    }

    /// <summary>
    /// Per-call path for datatableBD. Each call builds a new connection from cxnMySQL's string,
    /// then opens, uses and disposes it.
    /// </summary>
    private DataTable DatosDataTableMysql(string sentencia, object[] valores)
    {
        DataTable dtDatos = new DataTable();
        mensaje = "";
        try
        {
            using (MySqlConnection conexionMysql = new MySqlConnection(cxnMySQL.ConnectionString))
            {
                if (conexionMysql.State == System.Data.ConnectionState.Closed)
                {
                    conexionMysql.Open();
                    while (conexionMysql.State != System.Data.ConnectionState.Open)
                    {
                        Thread.Sleep(500);
                    }
                }
                MySqlCommand comandoMysql = new MySqlCommand(sentencia, conexionMysql);
                comandoMysql.CommandType = System.Data.CommandType.Text;
                // Zero means no command time limit.
                comandoMysql.CommandTimeout = 0;
                Parametros(comandoMysql, valores);
                MySqlDataReader drMysql = comandoMysql.ExecuteReader();
                dtDatos.Load(drMysql);
                if (conexionMysql.State == System.Data.ConnectionState.Open)
                {
                    conexionMysql.Close();
                    while (conexionMysql.State != System.Data.ConnectionState.Closed)
                    {
                        Thread.Sleep(500);
                    }
                }
                conexionMysql.Dispose();
            }
        }
        catch (Exception ex)
        {
            // The table created above is still returned, not an exception.
            mensaje = ex.Message + " ------ " + sentencia;
        }
        return dtDatos;
    }

    /// <summary>
    /// Follows the same per-call pattern, keeping the first column of the last row read, as
    /// stringValor does.
    /// </summary>
    private string stringMy(string sentencia, object[] valores)
    {
        string cadReturn = "";
        mensaje = "";
        try
        {
            using (MySqlConnection conexionMysql = new MySqlConnection(cxnMySQL.ConnectionString))
            {
                if (conexionMysql.State == System.Data.ConnectionState.Closed)
                {
                    conexionMysql.Open();
                    while (conexionMysql.State != System.Data.ConnectionState.Open)
                    {
                        Thread.Sleep(500);
                    }
                }
                MySqlCommand comandoMysql = new MySqlCommand(sentencia, conexionMysql);
                comandoMysql.CommandType = System.Data.CommandType.Text;
                comandoMysql.CommandTimeout = 0;
                Parametros(comandoMysql, valores);
                MySqlDataReader drMysql = comandoMysql.ExecuteReader();
                while (drMysql.Read())
                    cadReturn = drMysql.GetValue(0).ToString();
                if (conexionMysql.State == System.Data.ConnectionState.Open)
                {
                    conexionMysql.Close();
                    while (conexionMysql.State != System.Data.ConnectionState.Closed)
                    {
                        Thread.Sleep(500);
                    }
                }
                conexionMysql.Dispose();
            }
        }
        catch (Exception ex)
        {
            mensaje = ex.Message + " ------ " + sentencia;
        }
        return cadReturn;
    }

    /// <summary>
    /// True only when at least one row is affected. An UPDATE that matches nothing returns false
    /// with mensaje still "".
    /// </summary>
    private bool Guarda(string sentencia, object[] valores)
    {
        bool bReturn = false;
        mensaje = "";
        try
        {
            using (MySqlConnection conexionMysql = new MySqlConnection(cxnMySQL.ConnectionString))
            {
                conexionMysql.Open();
                using (MySqlCommand comandoMysql = new MySqlCommand(sentencia, conexionMysql))
                {
                    comandoMysql.CommandType = System.Data.CommandType.Text;
                    Parametros(comandoMysql, valores);
                    int iAfectadas = comandoMysql.ExecuteNonQuery();
                    bReturn = (iAfectadas > 0);
                }
            }
        }
        catch (MySqlException m)
        {
            mensaje = m.Message + " ------ " + sentencia;
        }
        catch (Exception ex)
        {
            mensaje = ex.Message + " ------ " + sentencia;
        }
        return bReturn;
    }

    // Los valores del llamador van como parametros @p0, @p1... de la sentencia (por ODBC, como ? en el orden en que aparecen)
    private static void Parametros(DbCommand comando, object[] valores)
    {
        // By default the names are @p0..@pN-1 in index order, which named-parameter providers
        // match against the text.
        IEnumerable<string> nombres = Enumerable.Range(0, valores.Length).Select(i => "@p" + i);
        if (comando is OdbcCommand && valores.Length > 0)
        {
            // ODBC binds ? by position, so names are taken in order of appearance. With values
            // ("A","B"), "a=@p1 AND b=@p0" becomes "a=? AND b=?" bound to "B" then "A". A
            // placeholder used twice gets two parameters, and @p10 reads as index 10.
            nombres = Regex.Matches(comando.CommandText, @"@p\d+").Cast<Match>().Select(m => m.Value).ToList();
            comando.CommandText = Regex.Replace(comando.CommandText, @"@p\d+", "?");
        }
        foreach (string nombre in nombres)
        {
            DbParameter parametro = comando.CreateParameter();
            parametro.ParameterName = nombre;
            // The index comes from the digits after "@p". A null value is sent as an empty string.
            parametro.Value = valores[int.Parse(nombre.Substring(2))] ?? "";
            comando.Parameters.Add(parametro);
        }
    }
}
