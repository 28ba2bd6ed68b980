/*
 * Wraps one database connection and one reusable command for SQL Server, OLE DB or ODBC, picking
 * the provider classes from DatabaseType at each step. The two-argument constructor runs DBInit,
 * which builds and opens the connection and then creates a command bound to it; the parameterless
 * constructor sets up nothing. Each public Execute method writes its command type and text into
 * that shared command, and then a private executor reopens a closed connection and runs it.
 * Parameters added with ProcParamAdd stay on the command for later calls until ProcParamClear, and
 * Dispose releases the command before closing the connection.
 */
using System;

using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;

using Torrinex.AF.Util;


namespace Torrinex.AF.DAO
{
    public class DataHelper : IDataHelper
    {
        protected string _ConnectionString = "";
        protected DatabaseType _DBType;
        /// <summary>
        /// Built by InitHelper and shared by the command that newCommand creates; Dispose closes
        /// it.
        /// </summary>
        protected IDbConnection _ConnectionObj;
        /// <summary>
        /// The one command reused by all Execute methods, so its type, text and parameters carry
        /// over from call to call.
        /// </summary>
        protected IDbCommand _CommandObj;


        public string ConnectionString
        {
            get { return _ConnectionString; }
        }


        public DatabaseType DBType
        {
            get { return _DBType; }
        }


        public IDbConnection ConnectionObj
        {
            get { return _ConnectionObj; }
        }


        public IDbCommand CommandObj
        {
            get { return _CommandObj; }
            // The public Execute methods set properties on this command before any null check, so
            // it must be non-null when they run.
            set { _CommandObj = value; }
        }


        /// <summary>
        /// Leaves connection and command null; only DBInit, reachable from a derived class, sets
        /// them up.
        /// </summary>
        public DataHelper()
        {
        }

        public DataHelper(DatabaseType dbType, string databaseConnectionString)
        {
            DBInit(dbType, databaseConnectionString);
        }


        /// <summary>
        /// Releases the command before the connection; either can be null, as after the
        /// parameterless constructor.
        /// </summary>
        public void Dispose()
        {
            if (_CommandObj != null)
            {
                _CommandObj.Dispose();
            }
            if (_ConnectionObj != null)
            {
                _ConnectionObj.Close();
                _ConnectionObj.Dispose();
            }
        }

        /// <summary>
        /// Chooses the connection class from dbType without opening it. An empty string builds
        /// nothing, so the result reports whether any connection object is held, which after an
        /// earlier call can still be the old one; a null string throws on Length.
        /// </summary>
        protected bool InitHelper(DatabaseType dbType, string databaseConnectionString)
        {
            _ConnectionString = databaseConnectionString;
            _DBType = dbType;

            if (_ConnectionString.Length > 0)
            {
                switch (_DBType)
                {
                    case DatabaseType.Sql:
                        _ConnectionObj = new SqlConnection(_ConnectionString);
                        break;
                    case DatabaseType.OleDb:
                        _ConnectionObj = new OleDbConnection(_ConnectionString);
                        break;
                    case DatabaseType.ODBC:
                        _ConnectionObj = new OdbcConnection(_ConnectionString);
                        break;
                }
            }

            if (_ConnectionObj != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        protected void DBInit(DatabaseType dbType, string databaseConnectionString)
        {
            InitHelper(dbType, databaseConnectionString);
            // InitHelper's result is not checked: when it built no connection, Open throws
            // NullReferenceException.
            _ConnectionObj.Open();

            // Runs after InitHelper because the new command is bound to ConnectionObj as it stands
            // at that point.
            newCommand();
        }

        private void newCommand()
        {
            switch (_DBType)
            {
                case DatabaseType.Sql:
                    CommandObj = new SqlCommand();
                    break;
                case DatabaseType.OleDb:
                    CommandObj = new OleDbCommand();
                    break;
                case DatabaseType.ODBC:
                    CommandObj = new OdbcCommand();
                    break;
            }

            if (CommandObj != null)
            {
                CommandObj.Connection = ConnectionObj;
            }
        }


        /// <summary>
        /// Fills dstmp with the command's rows under tableName through the provider's own adapter
        /// and hands back the same DataSet instance.
        /// </summary>
        private DataSet GetDataSet(DataSet dstmp, string tableName)
        {
            IDbDataAdapter dap;

            switch (_DBType)
            {
                case DatabaseType.Sql:
                    dap = new SqlDataAdapter((SqlCommand)CommandObj);
                    ((SqlDataAdapter)dap).Fill(dstmp, tableName);
                    break;
                case DatabaseType.OleDb:
                    dap = new OleDbDataAdapter((OleDbCommand)CommandObj);
                    ((OleDbDataAdapter)dap).Fill(dstmp, tableName);
                    break;
                case DatabaseType.ODBC:
                    dap = new OdbcDataAdapter((OdbcCommand)CommandObj);
                    ((OdbcDataAdapter)dap).Fill(dstmp, tableName);
                    break;
            }

            return dstmp;
        }

        private object executeScalar()
        {
            if (CommandObj != null)
            {
                // Checks the helper's connection but opens the command's own one; they are the
                // same object unless CommandObj has been replaced with a command on another
                // connection.
                if (ConnectionObj.State != ConnectionState.Open)
                {
                    CommandObj.Connection.Open();
                }
                return CommandObj.ExecuteScalar();
            }
            else
            {
                return -1;
            }
        }

        private int executeNonQuery()
        {
            if (CommandObj != null)
            {
                if (ConnectionObj.State != ConnectionState.Open)
                {
                    CommandObj.Connection.Open();
                }
                // For statements other than INSERT, UPDATE and DELETE, ADO.NET reports -1, the
                // same value as the no-command case.
                return CommandObj.ExecuteNonQuery();
            }
            else
            {
                return -1;
            }
        }

        private DataSet executeDataSet(string tableName)
        {
            // Both callers pass "Table", so the fallback name applies only to an empty argument; a
            // null one throws on Length.
            if (tableName.Length < 1)
            {
                tableName = "Table";
            }
            DataSet ds = new DataSet();
            if (CommandObj != null)
            {
                if (ConnectionObj.State != ConnectionState.Open)
                {
                    CommandObj.Connection.Open();
                }
                ds = GetDataSet(ds, tableName);
            }

            // Null stands for both no rows and no command: only the first table is tested, so a
            // procedure whose first result set is empty returns null even when later ones hold
            // rows.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                return ds;
            }
            else
            {
                return null;
            }
        }


        #region sql문 쿼리 실행

        /// <summary>
        /// SQL문을 실행하여 단일개체를 반환한다.
        /// </summary>
        /// <param name="sql">SQL 문</param>
        /// <returns>반환값</returns>
        public object ExecuteScalar(string sql)
        {
            // Only type and text change here; parameters added with ProcParamAdd for an earlier
            // call stay on the command and are sent with this SQL.
            CommandObj.CommandType = CommandType.Text;
            CommandObj.CommandText = sql;
            return executeScalar();
        }

        /// <summary>
        /// SQL문을 실행하여 단일개체를 INT값으로 반환한다.
        /// </summary>
        /// <param name="sql">SQL 문</param>
        /// <param name="defaultValue">NULL일 때 값</param>
        /// <returns>반환값</returns>
        public int ExecuteScalar(string sql, int defaultValue)
        {
            // Converter.ToInt32 maps a null result (no rows) and anything Convert.ToInt32 rejects,
            // such as DBNull, to defaultValue.
            return Converter.ToInt32(ExecuteScalar(sql), defaultValue);
        }

        /// <summary>
        /// SQL문을 실행하여 단일개체를 STRING값으로 반환한다.
        /// </summary>
        /// <param name="sql">SQL 문</param>
        /// <param name="defaultValue">NULL일 때 값</param>
        /// <returns>반환값</returns>
        public string ExecuteScalar(string sql, string defaultValue)
        {
            // Converter.ToString gives defaultValue only for a null reference; a DBNull column
            // converts to an empty string, not to defaultValue.
            return Converter.ToString(ExecuteScalar(sql), defaultValue);
        }

        /// <summary>
        /// SQL문을 실행하고 영향받은 행의 수를 반환한다.
        /// </summary>
        /// <param name="sql">SQL 문</param>
        /// <returns>반환값</returns>
        public int ExecuteNonQuery(string sql)
        {
            CommandObj.CommandType = CommandType.Text;
            CommandObj.CommandText = sql;
            return executeNonQuery();
        }

        /// <summary>
        /// SQL문을 실행하고 DataSet을 반환한다.
        /// </summary>
        /// <param name="sql">SQL 문</param>
        /// <returns>반환값</returns>
        public DataSet ExecuteDataSet(string sql)
        {
            string tableName = "Table"; // Default 테이블명
            CommandObj.CommandType = CommandType.Text;
            CommandObj.CommandText = sql;
            return executeDataSet(tableName);
        }

        #endregion

        #region 프로시져 호출 실행

        /// <summary>
        /// Procedure를 실행하고 반환값을 확인한다.
        /// </summary>
        /// <param name="procName">Procedure 명</param>
        /// <returns>반환값</returns>
        public object ProcExecuteScalar(string procName)
        {
            // ExecuteScalar yields the first column of the first row the procedure selects, not
            // its RETURN value.
            CommandObj.CommandType = CommandType.StoredProcedure;
            CommandObj.CommandText = procName;
            return executeScalar();
        }

        /// <summary>
        /// Procedure를 실행하고 반환값을 Int로 확인한다.
        /// </summary>
        /// <param name="procName">Procedure 명</param>
        /// <param name="defaultValue">NULL일 때 처리값</param>
        /// <returns>반환값</returns>
        public int ProcExecuteScalar(string procName, int defaultValue)
        {
            return Converter.ToInt32(ProcExecuteScalar(procName), defaultValue);
        }

        /// <summary>
        /// Procedure를 실행하고 반환값을 String로 확인한다.
        /// </summary>
        /// <param name="procName">Procedure</param>
        /// <param name="defaultValue">NULL일 때 처리값</param>
        /// <returns>반환값</returns>
        public string ProcExecuteScalar(string procName, string defaultValue)
        {
            return Converter.ToString(ProcExecuteScalar(procName), defaultValue);
        }

        /// <summary>
        /// Procedure를 실행하고 NonQuery Return int를 확인한다.
        /// </summary>
        /// <param name="procName">Procedure</param>
        /// <returns>반환값</returns>
        public int ProcExecuteNonQuery(string procName)
        {
            CommandObj.CommandType = CommandType.StoredProcedure;
            CommandObj.CommandText = procName;
            return executeNonQuery();
        }

        /// <summary>
        /// Procedure를 실행하고 DataSet을 받아온다.
        /// </summary>
        /// <param name="procName">Procedure 명</param>
        /// <returns>반환값</returns>
        public DataSet ProcExecuteDataSet(string procName)
        {
            string tableName = "Table"; // Default 테이블명
            CommandObj.CommandType = CommandType.StoredProcedure;
            CommandObj.CommandText = procName;
            return executeDataSet(tableName);
        }
        #endregion

        /// <summary>
        /// Call before building each procedure's parameter list, because parameters otherwise
        /// accumulate on the shared command across calls.
        /// </summary>
        public void ProcParamClear()
        {
            if (CommandObj != null)
            {
                CommandObj.Parameters.Clear();
            }
        }

        /// <summary>
        /// Wraps name and value in the provider's parameter class; nothing is added when there is
        /// no command or the type matches no case. OLE DB and ODBC bind stored-procedure parameters
        /// by position, so the order of calls matters there.
        /// </summary>
        public void ProcParamAdd(string parameterName, object value)
        {
            if (CommandObj != null)
            {
                switch (_DBType)
                {
                    case DatabaseType.Sql:
                        CommandObj.Parameters.Add(new SqlParameter(parameterName, value));
                        break;
                    case DatabaseType.OleDb:
                        CommandObj.Parameters.Add(new OleDbParameter(parameterName, value));
                        break;
                    case DatabaseType.ODBC:
                        CommandObj.Parameters.Add(new OdbcParameter(parameterName, value));
                        break;
                }
            }
        }
    }
}
