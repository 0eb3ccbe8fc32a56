/*
 * Keeps one process-wide database configuration in static fields and runs SQL reads, single-value
 * queries and writes against it. Conexion must be called first: it stores the connection string,
 * picks the MySQL or SQL Server branch and loads the string into the matching shared connection
 * object. Every query method then routes on that state. Strings starting with Data use the MySql
 * client on a fresh connection per call; others open and close the shared ODBC or SqlClient
 * connection around each statement. Most failures are caught, returned as empty or false results
 * and described in sMensajeDeError, which keeps the last error until another failure replaces it.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using MySql.Data;
using System.Data.Odbc;
using MySql.Data.MySqlClient;
using System.Threading;

namespace PS_Conexiones
{
    static class Conexiones
    {
        /// <summary>
        /// The ODBC object serves DSN strings, and the SqlConnection serves SQL Server. The
        /// MySqlConnection only lends its connection string to the per-call MySql connections.
        /// </summary>
        static DbConnection conexionMySQL = new OdbcConnection();
        static MySqlConnection cxnMySQL = new MySqlConnection();
        static SqlConnection conexionMSSQL = new SqlConnection();
        /// <summary>
        /// sTipo is MySQL or MSSQL after Conexion and empty before it. cxnBD holds the last string
        /// for the Data prefix test, so a query method called before Conexion throws on that
        /// Substring. iRegistros carries the row count from ejecuta or Guarda to EjecutaSentencia.
        /// </summary>
        static string sTipo = "";
        static string cxnBD = "";
        static int iRegistros = 0;
        public static string sCadenaDeConexionGlobal = "";
        public static string sMensajeDeError = "";

        /// <summary>
        /// Anything not starting with the case-sensitive prefix Server is treated as MySQL. For
        /// example, DSN=x goes to the ODBC connection, Database=x to the MySqlConnection, and
        /// Server=x to SQL Server. A string shorter than six characters makes Substring throw.
        /// </summary>
        public static void Conexion(string sCadenaDeConexion)
        {
            if (sCadenaDeConexion.Substring(0, 6) != "Server")
            {
                cxnBD = sCadenaDeConexion;
                if (cxnBD.Substring(0, 3).ToUpper() == "DSN")
                    conexionMySQL.ConnectionString = sCadenaDeConexion;
                else
                    cxnMySQL.ConnectionString = sCadenaDeConexion;
                sTipo = "MySQL";
            }
            else
            {
                cxnBD = sCadenaDeConexion;
                conexionMSSQL.ConnectionString = sCadenaDeConexion;
                sTipo = "MSSQL";
            }
        }

        /// <summary>
        /// Classifies a string by prefix alone: Jet OLE DB strings give 2, DSN= gives 4 and
        /// anything else 3. It neither reads nor changes the static state.
        /// </summary>
        public static byte DevuelveManejadorBaseDeDatos(string sCadenaDeConexion)
        {
            byte bytRetValor = 0;
            if (sCadenaDeConexion.StartsWith("Provider=Microsoft.Jet.OLEDB"))
            {
                bytRetValor = 2;
            }
            else if (sCadenaDeConexion.StartsWith("DSN="))
            {
                bytRetValor = 4;
            }
            else
            {
                bytRetValor = 3;
            }
            return bytRetValor;
        }

        /// <summary>
        /// Maps 2, 3 and 4 to provider invariant names; any other byte gives an empty string.
        /// </summary>
        public static string ManejadorSeleccionado(byte bytManejadorBaseDeDatos)
        {
            string sRetValor = "";
            switch (bytManejadorBaseDeDatos)
            {
                case 2:
                    sRetValor = "System.Data.OleDb";
                    break;
                case 3:
                    sRetValor = "System.Data.SqlClient";
                    break;
                case 4:
                    sRetValor = "System.Data.Odbc";
                    break;
            }
            return sRetValor;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so it's becomes it''s. When
        /// sTipo is MySQL, backslashes are doubled first, so a\b becomes a\\b. The result therefore
        /// depends on whether Conexion has run, and null gives an empty string.
        /// </summary>
        public static string TextoSeguro(string sValor)
        {
            if (sValor == null) return "";
            if (sTipo == "MySQL")
                sValor = sValor.Replace("\\", "\\\\");
            return sValor.Replace("'", "''");
        }

        /// <summary>
        /// Both wrappers run the statement on the configuration from the last Conexion call.
        /// </summary>
        public static DataTable DevuelveDataTable(string cnxBaseDatos, string sSentencia)
        {
            return datatableBD(sSentencia);
        }

        public static string DevuelveValorConSentencia(string cnxBaseDatos, string sSentencia)
        {
            return stringValor(sSentencia);
        }

        public static bool EjecutaSentencia(string cnxBaseDatos, string sSentencia)
        {
            int regs = 0;
            return EjecutaSentencia(cnxBaseDatos, sSentencia, ref regs);
        }

        /// <summary>
        /// An empty statement returns false without touching the database or the count. Otherwise
        /// the count comes from iRegistros as set by ejecuta. An exception escaping ejecuta leaves
        /// the count at 0 and stores its full ToString text, stack trace included.
        /// </summary>
        public static bool EjecutaSentencia(string cnxBaseDatos, string sSentencia, ref int iRegistrosAfectados)
        {
            bool bRetValor = false;

            if (sSentencia != "")
            {
                try
                {
                    bRetValor = ejecuta(sSentencia);
                    iRegistrosAfectados = iRegistros;
                }
                catch (Exception e)
                {
                    iRegistrosAfectados = 0;
                    bRetValor = false;
                    sMensajeDeError = e.ToString();
                }
            }
            return bRetValor;
        }

        /// <summary>
        /// Opens the shared connection selected by sTipo and polls every 500 ms until it reports
        /// Open. With sTipo empty it does nothing.
        /// </summary>
        private static void abreConexion()
        {
            switch (sTipo)
            {
                case "MySQL":
                    conexionMySQL.Open();
                    while (conexionMySQL.State != ConnectionState.Open)
                    {
                        Thread.Sleep(500);
                    }
                    break;
                case "MSSQL":
                    conexionMSSQL.Open();
                    while (conexionMSSQL.State != ConnectionState.Open)
                    {
                        Thread.Sleep(500);
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs from finally blocks, so the shared connection is closed after each statement even
        /// when the statement failed.
        /// </summary>
        private static void cerrarConexion()
        {
            switch (sTipo)
            {
                case "MySQL":
                    conexionMySQL.Close();
                    while (conexionMySQL.State != ConnectionState.Closed)
                    {
                        Thread.Sleep(500);
                    }
                    break;
                case "MSSQL":
                    conexionMSSQL.Close();
                    while (conexionMSSQL.State != ConnectionState.Closed)
                    {
                        Thread.Sleep(500);
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets iRegistros first so a failure never reports the previous statement's count.
        /// Data-prefixed strings go to Guarda; the rest run ExecuteNonQuery on the shared
        /// connection, opened for this statement only. Errors return false and record the message,
        /// inner exception and statement.
        /// </summary>
        public static bool ejecuta(string cadena)
        {
            bool retorno = false;
            iRegistros = 0;

            if (cadena.Length > 0)
            {
                if (cxnBD.Substring(0, 4) == "Data")
                {
                    retorno = Guarda(cadena);
                }
                else
                {
                    DbCommand dbCmd = null;
                    if (sTipo == "MySQL")
                        dbCmd = conexionMySQL.CreateCommand();
                    else
                        dbCmd = conexionMSSQL.CreateCommand();
                    dbCmd.CommandText = cadena;

                    try
                    {
                        abreConexion();
                        iRegistros = dbCmd.ExecuteNonQuery();
                        retorno = true;
                    }
                    catch (Exception ex)
                    {
                        sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + cadena;
                        retorno = false;
                    }
                    finally
                    {
                        cerrarConexion();
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Data-prefixed strings read through DatosDataTableMysql. Otherwise the ODBC or SqlClient
        /// factory builds the command and adapter on the shared connection, and Fill opens a closed
        /// connection and closes it again itself. Exceptions on this branch are not caught and
        /// reach the caller.
        /// </summary>
        public static DataTable datatableBD(string sentencia)
        {
            DataTable dtTabla;
            if (cxnBD.Substring(0, 4) == "Data")
            {
                dtTabla = DatosDataTableMysql(sentencia);
            }
            else
            {
                DbDataAdapter da;
                DbProviderFactory instance = null;
                string strProvider = "System.Data.SqlClient";
                if (sTipo == "MySQL")
                    strProvider = "System.Data.Odbc";
                instance = DbProviderFactories.GetFactory(strProvider);

                DbCommand objCommand = null;
                objCommand = instance.CreateCommand();
                objCommand.CommandText = sentencia;

                if (sTipo == "MySQL")
                    objCommand.Connection = conexionMySQL;
                else
                    objCommand.Connection = conexionMSSQL;

                da = instance.CreateDataAdapter();
                da.SelectCommand = objCommand;
                dtTabla = new DataTable();
                da.Fill(dtTabla);
            }
            return dtTabla;
        }

        /// <summary>
        /// Returns the first column of the last row read, since each row overwrites the value: rows
        /// A then B give B, and no rows give an empty string. Errors also give an empty string,
        /// with details in sMensajeDeError.
        /// </summary>
        public static string stringValor(string sentencia)
        {
            string retorno = "";

            if (cxnBD.Substring(0, 4) == "Data")
            {
                retorno = stringMy(sentencia);
            }
            else
            {
                DbCommand objCommand = null;
                if (sTipo == "MySQL")
                    objCommand = conexionMySQL.CreateCommand();
                else
                    objCommand = conexionMSSQL.CreateCommand();
                objCommand.CommandText = sentencia;

                try
                {
                    abreConexion();
                    DbDataReader dr = objCommand.ExecuteReader();
                    while (dr.Read())
                    {
                        retorno = dr.GetValue(0).ToString();
                    }
                }
                catch (Exception e)
                {
                    retorno = "";
                    sMensajeDeError = e.Message + " --- " + e.InnerException + " --- " + sentencia;
                }
                finally
                {
                    cerrarConexion();
                }
            }
            return retorno;
        }

        /// <summary>
        /// Opens a new MySqlConnection from the stored string on each call, so calls share no
        /// connection. CommandTimeout 0 lets the command wait without limit. On error the table is
        /// returned as it stood, possibly empty.
        /// </summary>
        static DataTable DatosDataTableMysql(string sentencia)
        {
            DataTable dtResults = new DataTable();

            try
            {
                using (var connRemoto = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (connRemoto.State == ConnectionState.Closed)
                    {
                        connRemoto.Open();
                        while (connRemoto.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    MySqlCommand command = new MySqlCommand(sentencia, connRemoto);
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = 0;

                    MySqlDataReader dr = command.ExecuteReader();

                    dtResults.Load(dr);

                    if (connRemoto.State == ConnectionState.Open)
                    {
                        connRemoto.Close();
                        while (connRemoto.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    connRemoto.Dispose();
                }
            }
            catch (Exception ex)
            {
                sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
            }
            return dtResults;
        }

        /// <summary>
        /// Uses the same connection handling as DatosDataTableMysql and returns the first column of
        /// the last row, or an empty string on no rows or error.
        /// </summary>
        static string stringMy(string sentencia)
        {
            string sRetorno = "";
            try
            {
                using (var connRemoto = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (connRemoto.State == ConnectionState.Closed)
                    {
                        connRemoto.Open();
                        while (connRemoto.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    MySqlCommand command = new MySqlCommand(sentencia, connRemoto);
                    command.CommandType = CommandType.Text;
                    command.CommandTimeout = 0;

                    MySqlDataReader dr = command.ExecuteReader();

                    while (dr.Read())
                    {
                        sRetorno = dr.GetValue(0).ToString();
                    }

                    if (connRemoto.State == ConnectionState.Open)
                    {
                        connRemoto.Close();
                        while (connRemoto.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    connRemoto.Dispose();
                }
            }
            catch (Exception ex)
            {
                sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
            }
            return sRetorno;
        }

        /// <summary>
        /// Runs the write through ExecuteReader and takes RecordsAffected as the count later read
        /// by EjecutaSentencia. ClearPool then drops the pooled connections for this string, so the
        /// next call opens a new physical connection.
        /// </summary>
        static bool Guarda(string sentencia)
        {
            bool ok = false;

            try
            {
                using (var connRemoto = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (connRemoto.State == ConnectionState.Closed)
                    {
                        connRemoto.Open();
                        while (connRemoto.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    MySqlCommand command = new MySqlCommand(sentencia, connRemoto);
                    command.CommandType = CommandType.Text;
                    iRegistros = command.ExecuteReader().RecordsAffected;

                    if (connRemoto.State == ConnectionState.Open)
                    {
                        connRemoto.Close();
                        while (connRemoto.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    MySqlConnection.ClearPool(connRemoto);
                }
                ok = true;
            }
            catch (Exception ex)
            {
                ok = false;
                sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
            }
            return ok;
        }
    }
}
