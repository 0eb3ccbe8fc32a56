/*
 * Runs SQL text against one database that Conexion picks from a connection string, sending later
 * calls to SQL Server, to an ODBC connection for DSN strings, or to the native MySQL connector.
 * All state is static: the chosen type, the three connection objects, the last row count and the
 * last error text are shared by every caller, so Conexion must run before EscaparValor, ejecuta,
 * stringValor or datatableBD. The SQL Server and ODBC paths open and close the shared connection
 * around each statement. The native MySQL path opens a fresh connection for each call. Most
 * failures are caught and reported through sMensajeDeError with an empty or false result.
 */
using System;
using System.Data;
using System.Threading;
using System.Data.Common;
using System.Data.SqlClient;
using MySql.Data.MySqlClient;
using System.Data.Odbc;
using System.Configuration;

namespace PS_Conexiones
{
    static class Conexiones
    {
        public static String sCadenaDeConexionGlobal = "";
        /// <summary>
        /// Only written when a statement fails and never reset, so after a successful call it can
        /// still hold the text of an earlier failure.
        /// </summary>
        public static String sMensajeDeError = "" ;
        /// <summary>
        /// Holds "MySQL" or "MSSQL" once Conexion has run; while it is empty, abreConexion and
        /// cerrarConexion do nothing.
        /// </summary>
        private static String sTipo = "";  //Indica que tipo de conexion se hara a BD
        private static int iRegistros = 0;

        private static DbConnection conexionMySQL = new OdbcConnection();
        /// <summary>
        /// Never opened itself: a non-empty ConnectionString selects the native path, and the fresh
        /// connections in DatosDataTableMysql, stringMy and Guarda are built from it.
        /// </summary>
        private static MySqlConnection cxnMySQL = new MySqlConnection();
        private static SqlConnection conexionMSSQL = new System.Data.SqlClient.SqlConnection();

        /// <summary>
        /// Opens the shared connection for sTipo and polls State every 500 ms until it is Open.
        /// With no recognized sTipo nothing opens, so the next command fails on a closed connection
        /// and the caller's catch records it.
        /// </summary>
        private static void abreConexion()
        {
            switch (sTipo)
            {
                case ("MySQL"):
                    conexionMySQL.Open();
                    while (conexionMySQL.State != System.Data.ConnectionState.Open)
                        Thread.Sleep(500);
                    break;
                case ("MSSQL"):
                    conexionMSSQL.Open();
                    while (conexionMSSQL.State != System.Data.ConnectionState.Open)
                        Thread.Sleep(500);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Picks the back end by prefix. A string whose first six characters are not "Server" is
        /// MySQL: ODBC when it starts with "DSN=", the native connector otherwise; anything else is
        /// SQL Server. For example, "DSN=x" selects ODBC, while "Database=x;Server=y" selects the
        /// native connector. Input shorter than six characters makes Substring throw.
        /// </summary>
        public static void Conexion(String sCadenaDeConexion )
        {
            if (sCadenaDeConexion.Substring(0, 6) != "Server")
            {  //MySQL
                if (sCadenaDeConexion.StartsWith("DSN="))
                {
                    conexionMySQL.ConnectionString = sCadenaDeConexion;
                    // ejecuta, stringValor and datatableBD take the native path whenever this
                    // string is non-empty, so a DSN string set after a native one needs it
                    // cleared.
                    cxnMySQL.ConnectionString = "";
                    sTipo = "MySQL";
                }
                else
                {
                    cxnMySQL.ConnectionString = sCadenaDeConexion;
                    sTipo = "MySQL";
                }
            }
            else  //MSSQL
            {
                conexionMSSQL.ConnectionString = sCadenaDeConexion;
                sTipo = "MSSQL";
            }

        }
        /// <summary>
        /// Prefix "Provider=Microsoft.Jet.OLEDB" gives 2 and "Server=" gives 4; anything else, DSN
        /// strings included, gives 3. A null string throws.
        /// </summary>
        public static Byte DevuelveManejadorBaseDeDatos(String sCadenaDeConexion )
        {
            Byte bytManejador = 0;
            //MSAccess Security compilada
            if (sCadenaDeConexion.StartsWith("Provider=Microsoft.Jet.OLEDB"))
            {
                bytManejador = 0x2;
            }
            //MSSQL
            else if (sCadenaDeConexion.StartsWith("Server="))
            {
                bytManejador = 0x4;
            }
            //MySQL
            else
            {
                bytManejador = 0x3;
            }
            return bytManejador;
        }
        /// <summary>
        /// Turns a code from DevuelveManejadorBaseDeDatos into a provider invariant name (2 OleDb,
        /// 3 Odbc, 4 SqlClient); any other code returns an empty string.
        /// </summary>
        public static String ManejadorSeleccionado(Byte bytManejadorBaseDeDatos )
        {
            String functionReturnValue = "";
            switch (bytManejadorBaseDeDatos)
            {
                case (0x2):
                    functionReturnValue = "System.Data.OleDb";
                    break;
                case (0x3):
                    functionReturnValue = "System.Data.Odbc";
                    break;
                case (0x4):
                    functionReturnValue = "System.Data.SqlClient";
                    break;
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Doubles every single quote, and under MySQL doubles every backslash first: ab'c\d
        /// becomes ab''c\\d there, ab''c\d under SQL Server. The result depends on sTipo, so
        /// Conexion must run first; null comes back unchanged.
        /// </summary>
        public static String EscaparValor(String sValor)
        {
            if (sValor == null)
                return sValor;
            if (sTipo == "MySQL")
                sValor = sValor.Replace("\\", "\\\\");
            return sValor.Replace("'", "''");
        }
        public static DataTable DevuelveDataTable(String cnxBaseDatos, String sSentencia )
        {
            return datatableBD(sSentencia);
        }
        public static  String DevuelveValorConSentencia(String cnxBaseDatos, String sSentencia )
        {
            return stringValor(sSentencia);
        }
        public static bool EjecutaSentencia(String cnxBaseDatos, String sSentencia)
        {
            int dummy = 0;
            return EjecutaSentencia(cnxBaseDatos, sSentencia, ref dummy);
        }
        /// <summary>
        /// An empty statement returns false without running or touching sMensajeDeError. A null
        /// statement throws inside ejecuta and is caught here, giving false, 0 rows and the full
        /// exception text.
        /// </summary>
        public static bool EjecutaSentencia(String cnxBaseDatos, String sSentencia, ref int iRegistrosAfectados )
        {
            bool functionReturnValue = false;
            if (sSentencia != "")
            {
                try
                {
                    functionReturnValue = ejecuta(sSentencia);
                    iRegistrosAfectados = iRegistros;
                }

                catch (Exception e)
                {
                    iRegistrosAfectados = 0;
                    functionReturnValue = false;
                    sMensajeDeError = e.ToString();
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Runs from the finally blocks of ejecuta and stringValor, so the shared connection is
        /// closed after each statement whether it succeeded or not; it polls until State is Closed.
        /// </summary>
        private static void cerrarConexion()
        {
            switch (sTipo)
            {
                case ("MySQL"):
                    conexionMySQL.Close();  //cerrar conexion
                    while (conexionMySQL.State != System.Data.ConnectionState.Closed)
                        Thread.Sleep(500);
                    break;
                case ("MSSQL"):
                    conexionMSSQL.Close();  //cerrar conexion
                    while (conexionMSSQL.State != System.Data.ConnectionState.Closed)
                        Thread.Sleep(500);
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// With a native MySQL string this delegates to Guarda; otherwise it runs ExecuteNonQuery
        /// on the shared ODBC or SQL Server connection, opened just before and closed in finally.
        /// iRegistros is reset first, so an empty statement or a failure leaves it at 0.
        /// </summary>
        public static bool ejecuta(String cadena )
        {
            bool functionReturnValue = false;
            iRegistros = 0;

            if (cadena.Length > 0)
            {
                if (sTipo == "MySQL" && cxnMySQL.ConnectionString != "")
                {
                    functionReturnValue = Guarda(cadena);
                }
                else
                {
                    DbCommand cmdMDB = null;
                    // Any sTipo other than "MySQL", including an empty one, uses the SQL Server
                    // connection.
                    cmdMDB = sTipo == "MySQL" ? conexionMySQL.CreateCommand() : conexionMSSQL.CreateCommand();
                    cmdMDB.CommandText = cadena;
                    try
                    {
                        abreConexion();
                        iRegistros = cmdMDB.ExecuteNonQuery();
                        functionReturnValue = true;
                    }
                    catch (Exception ex)
                    {
                        sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + cadena;

                        functionReturnValue = false;
                    }
                    finally
                    {
                        cerrarConexion();
                    }
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// A non-empty native string sends the query to DatosDataTableMysql, which swallows errors.
        /// Otherwise a command and adapter come from the factory for sTipo, bound to the shared
        /// connection; Fill opens it when closed and closes it afterwards. Exceptions on this path
        /// reach the caller.
        /// </summary>
        public static DataTable datatableBD(String sentencia)
        {
            DataTable functionReturnValue = null;

            if (cxnMySQL.ConnectionString != "")
            {
                functionReturnValue = DatosDataTableMysql(sentencia);
            }
            else
            {
                DbProviderFactory dpf = null;
                String stminst = "System.Data.SqlClient";
                if (sTipo == "MySQL")
                    stminst = "System.Data.Odbc";
                dpf = DbProviderFactories.GetFactory(stminst);
                DbCommand dbmd = null;
                dbmd = dpf.CreateCommand();
                dbmd.CommandText = sentencia;
                if (sTipo == "MySQL")
                {
                    dbmd.Connection = conexionMySQL;
                }
                else
                {
                    dbmd.Connection = conexionMSSQL;
                }
                DbDataAdapter dpda = dpf.CreateDataAdapter();
                dpda.SelectCommand = dbmd;
                functionReturnValue = new DataTable();
                dpda.Fill(functionReturnValue);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Native MySQL strings go to stringMy; otherwise the shared connection is opened, read and
        /// closed in finally, and any error yields "" with the message stored.
        /// </summary>
        public static String stringValor(String sentencia )
        {
            String functionReturnValue = "";

            if (sTipo == "MySQL" && cxnMySQL.ConnectionString != "")
            {
                functionReturnValue = stringMy(sentencia);
            }
            else
            {
                DbCommand cmdMDB = sTipo == "MySQL" ? conexionMySQL.CreateCommand() : conexionMSSQL.CreateCommand();
                cmdMDB.CommandText = sentencia;
                try
                {
                    abreConexion();
                    DbDataReader reader = cmdMDB.ExecuteReader();
                    // Each row overwrites the previous value: rows a, b, c give "c"; no rows give
                    // "", and a database null also gives "".
                    while (reader.Read())
                    {
                        functionReturnValue = reader.GetValue(0).ToString();
                    }
                }
                catch (Exception ex)
                {
                    functionReturnValue = "";
                    sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
                }

                finally
                {
                    cerrarConexion();
                }
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Uses its own connection and CommandTimeout 0, so there is no time limit. On error it
        /// returns whatever had been loaded, usually an empty table.
        /// </summary>
        private static DataTable DatosDataTableMysql(String sentencia)
        {
            DataTable functionReturnValue = new DataTable();

            try
            {
                using (MySqlConnection dbConnection = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (dbConnection.State == ConnectionState.Closed)
                    {
                        dbConnection.Open();
                        while (dbConnection.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }

                    MySqlCommand dbCommand = new MySqlCommand(sentencia, dbConnection);
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandTimeout = 0;
                    MySqlDataReader reader = dbCommand.ExecuteReader();
                    functionReturnValue.Load(reader);

                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                        while (dbConnection.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    dbConnection.Dispose();
                }
            }
            catch (Exception ex) { sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia; }

            return functionReturnValue;
        }
        #region STRING

        /// <summary>
        /// Native counterpart of stringValor: own connection, no time limit, the last row's first
        /// column wins, and "" on error or no rows.
        /// </summary>
        private static String stringMy(String sentencia)
        {
            String functionReturnValue = "";

            try
            {
                using (MySqlConnection dbConnection = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (dbConnection.State == ConnectionState.Closed)
                    {
                        dbConnection.Open();
                        while (dbConnection.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }

                    MySqlCommand dbCommand = new MySqlCommand(sentencia, dbConnection);
                    dbCommand.CommandType = CommandType.Text;
                    dbCommand.CommandTimeout = 0;
                    MySqlDataReader reader = dbCommand.ExecuteReader();
                    while (reader.Read())
                    {
                        functionReturnValue = reader.GetValue(0).ToString();
                    }

                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                        while (dbConnection.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    dbConnection.Dispose();
                }
            }
            catch (Exception ex)
            { sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia; }

            return functionReturnValue;
        }
        /// <summary>
        /// Native counterpart of ejecuta: stores the reader's RecordsAffected in iRegistros and
        /// returns true unless something throws. ClearPool then drops pooled connections for this
        /// string, so the next call opens a new physical connection. The default command timeout
        /// applies here.
        /// </summary>
        private static Boolean Guarda(String sentencia)
        {
            Boolean functionReturnValue = false;
            try
            {
                using (MySqlConnection dbConnection = new MySqlConnection(cxnMySQL.ConnectionString))
                {
                    if (dbConnection.State == ConnectionState.Closed)
                    {
                        dbConnection.Open();
                        while (dbConnection.State != ConnectionState.Open)
                        {
                            Thread.Sleep(500);
                        }
                    }

                    MySqlCommand dbCommand = new MySqlCommand(sentencia, dbConnection);
                    dbCommand.CommandType = CommandType.Text;
                    iRegistros = dbCommand.ExecuteReader().RecordsAffected;

                    // Cierra la conexión en caso de que existiera
                    if (dbConnection.State == ConnectionState.Open)
                    {
                        dbConnection.Close();
                        while (dbConnection.State != ConnectionState.Closed)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    MySqlConnection.ClearPool(dbConnection);
                }
                functionReturnValue = true;
            }
            catch (Exception ex)
            {
                functionReturnValue = false;
                sMensajeDeError = ex.Message + " --- " + ex.InnerException + " --- " + sentencia;
            }

            return functionReturnValue;
        }
        #endregion
    }
}
