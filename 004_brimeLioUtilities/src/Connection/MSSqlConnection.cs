/*
 * Builds SQL Server connection strings, opens SqlConnection objects and runs text or prepared
 * commands on them, returning DataSets, DataTables or affected-row counts. Every fill and
 * non-query goes through ManagedExecution, which calls Connect before the callback, runs the
 * callback again on a deadlock, and turns a reconnect timeout into a DataBaseException marked
 * ConnectionBroken. The instance helpers pass the object's ActiveConnection, ActiveTransaction and
 * CommandTimeOut to the static ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.ExceptionServices;
using brimeLio.Utilities.Exceptions;
using brimeLio.Utilities.Extensions;

namespace brimeLio.Utilities.Connection
{
    public class MSSqlConnection : GenericDriver<SqlConnection, SqlTransaction, SqlException>
    {
        /// <summary>
        /// Both branches put the user id and password in the string and turn on
        /// MultipleActiveResultSets and Enlist. Trusted_Connection is added only for Windows
        /// authentication, and the bool prints as True there. For example, ("db1", "Sales", "u",
        /// "p", false, 30) gives data source=db1;initial catalog=Sales;user id=u;password=p;Connect
        /// Timeout=30;MultipleActiveResultSets=True;Enlist=true.
        /// </summary>
        public static string ConnectionString(string server, string catalog, string user, string password,
            bool winAuthentication, int connectionTimeOut)
        {
            string connStr = "";
            if (winAuthentication)
            {
                connStr = string.Format("data source={0};initial catalog={1};user id={2};password={3};" +
                                        "Connect Timeout={4};Trusted_Connection={5};MultipleActiveResultSets=True;Enlist=true"
                    , server, catalog, user, password, connectionTimeOut, winAuthentication);

            }
            else
            {
                connStr =
                    string.Format(
                        "data source={0};initial catalog={1};user id={2};password={3};Connect Timeout={4};MultipleActiveResultSets=True;Enlist=true",
                        server, catalog, user, password, connectionTimeOut); 
            }

            return connStr;
            
        }

        /// <summary>
        /// Only server and catalog are checked for null or empty. Empty user and password values
        /// pass.
        /// </summary>
        public static bool ValidCredentials(string server, string catalog)
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(catalog))
            {
                return false;
            }
            return true;
        }

        public static SqlConnection NewConnection(string server, string catalog, string user, string password, 
            bool winAuthentication, int connectionTimeOut)
        {
            // Throws the same argument exception that the string overload throws for an empty
            // connection string.
            if (!ValidCredentials(server, catalog))
            {
                throw new MSSqlConnectionIvalidArgumentsException();
            }

            return NewConnection(ConnectionString(server, catalog, user, password, winAuthentication,
                connectionTimeOut));
        }

        public static SqlConnection NewConnection(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new MSSqlConnectionIvalidArgumentsException();
            }

            var conn = new SqlConnection(connectionString);
            // If Connect fails, the new connection is disposed before the exception is rethrown,
            // so the caller never holds a connection that failed to connect.
            try
            {
                ConnectionExtension.Connect(conn);
            }
            catch
            {
                conn.Dispose();
                throw;
            }

            return conn;
        }

        /// <summary>
        /// Uses the object's ActiveConnection and ActiveTransaction, so an open transaction on the
        /// instance covers this fill as well.
        /// </summary>
        public DataSet DataSetFill(SqlCommand command, MissingSchemaAction missingSchemaAction)
        {
            return DataSetFill(ActiveConnection, ActiveTransaction, command, missingSchemaAction, CommandTimeOut);
        }

        public DataTable DataTable(string query)
        {
            return DataTable(ActiveConnection, ActiveTransaction, MissingSchemaAction.Add, query, CommandTimeOut);
        }

        public static DataSet DataSetFill(SqlConnection connection, SqlTransaction transaction, string commandText, MissingSchemaAction missingSchemaAction, int commandTimeout = 600)
        {
            // The command exists only for this call and is disposed once the fill returns.
            using (var command = new SqlCommand(commandText)
            {
                CommandType = CommandType.Text
            })
            {
                return DataSetFill(connection, transaction, command, missingSchemaAction, commandTimeout);
            }
        }

        public static DataSet DataSetFill(SqlConnection connection, SqlTransaction transaction, SqlCommand command,
            MissingSchemaAction missingSchemaAction, int commandTimeout = 600)
        {
            // The connection, timeout and transaction are set inside the callback, so a deadlock
            // rerun repeats the whole fill into a new DataSet. The transaction is set only when it
            // is non-null; otherwise any transaction already on the command is kept. Each result
            // set the command returns becomes one table of the DataSet.
            return ManagedExecution(connection, () =>
            {
                command.Connection = connection;
                command.CommandTimeout = commandTimeout;
                if (transaction != null)
                {
                    command.Transaction = transaction;
                }

                var set = new DataSet();
                using (var dataAdapter = new SqlDataAdapter(command))
                {
                    dataAdapter.MissingSchemaAction = missingSchemaAction;
                    dataAdapter.Fill(set);
                }

                return set;
            });
        }

        public static int ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, string commandText, int commandTimeout = 600)
        {
            using (var command = new SqlCommand(commandText) { CommandTimeout = commandTimeout })
            {
                return ExecuteNonQuery(connection, transaction, command);
            }
        }

        public static int ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, SqlCommand command)
        {
            // Returns the affected-row count and gets the same reconnect and deadlock handling as
            // the fills.
            return ManagedExecution(connection, () =>
            {
                command.Connection = connection;
                if (transaction != null)
                {
                    command.Transaction = transaction;
                }

                return command.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// The default timeout here is 10 seconds, against 600 in the other helpers.
        /// </summary>
        public static DataTable DataTable(SqlConnection connection, SqlTransaction transaction, MissingSchemaAction missingSchemaAction, string query, int commandTimeout = 10)
        {
            using (var command = new SqlCommand(query))
            using (var data = DataSetFill(connection, transaction, command, missingSchemaAction, commandTimeout))
            {
                // Only the first result set is returned. If the query returns no result set,
                // Tables is empty and this index throws.
                return data.Tables[0];
            }
        }

        /// <summary>
        /// Runs two SELECTs in one command, both under READ UNCOMMITTED with no transaction and a
        /// 60-second timeout. The first lists computed columns of user tables as Table.Column. The
        /// second lists dbo identity columns that the full join finds in no primary key. For
        /// example, a table Orders with a computed Total and an identity primary key Id yields only
        /// Orders.Total.
        /// </summary>
        public static List<string> DataBaseComputedAndIdentityColumns(SqlConnection connection)
        {
            var columnList = new List<string>();

            var query =
                " SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;" +
                " SELECT sysobjects.name + N'.' + syscolumns.name TableColumn" +
                " FROM syscolumns INNER JOIN sysobjects ON syscolumns.id = sysobjects.id AND sysobjects.xtype = 'U'" +
                " WHERE syscolumns.iscomputed = 1; ";
            query += " select i.*" +
                     " from (" +
                     "   select TABLE_NAME + '.' + COLUMN_NAME TableColumn" +
                     "       from INFORMATION_SCHEMA.COLUMNS" +
                     "   where TABLE_SCHEMA = 'dbo' and COLUMNPROPERTY(object_id(TABLE_NAME), COLUMN_NAME, 'IsIdentity') = 1 " +
                     "       ) i full join" +
                     "       ("+
                     "  SELECT tc.TABLE_NAME + '.' + ccu.COLUMN_NAME TableColumn" +
                     "   FROM INFORMATION_SCHEMA.TABLE_CONSTRAINTS tc" +
                     "  JOIN INFORMATION_SCHEMA.CONSTRAINT_COLUMN_USAGE ccu ON tc.CONSTRAINT_NAME = ccu.Constraint_name"+
                     "  WHERE tc.CONSTRAINT_TYPE = 'Primary Key'" +
                     "       ) pk on i.TableColumn = pk.TableColumn " +
                     "  where pk.TableColumn is null ";
            using (var command = new SqlCommand() { CommandType = CommandType.Text, CommandText = query })
            {
                using (var set = DataSetFill(connection, null, command, MissingSchemaAction.AddWithKey, 60))
                {
                    foreach (DataRow row in set.Tables[0].Rows)
                    {
                        columnList.Add(row[0].ToString());
                    }

                    // Identity rows are added only when they are not already in the list, so a
                    // column that appears in both sets is listed once.
                    foreach (DataRow row in set.Tables[1].Rows)
                    {
                        if (!columnList.Contains(row[0].ToString()))
                        {
                            columnList.Add(row[0].ToString());
                        }
                    }
                }
            }

            return columnList;
        }

        /// <summary>
        /// Throws on a null connection, then runs the callback after Connect. On a deadlock it
        /// calls itself again with the same callback, and keeps doing so for as long as deadlocks
        /// recur. For any other failure it tries Connect once more. A ConnectorTimeOutException
        /// there becomes a ConnectionBroken DataBaseException that wraps the original error.
        /// </summary>
        public static T ManagedExecution<T>(SqlConnection connection, System.Func<T> callback)
        {
            if (connection == null)
            {
                throw new Exception("invalid connection");
            }

            try
            {
                // re-open connection
                ConnectionExtension.Connect(connection);
                return callback();
            }
            catch (Exception ex)
            {
                if (ex.IsAdoDeadlockException())
                {
                    return ManagedExecution(connection, callback);
                }

                try
                {
                    ConnectionExtension.Connect(connection);
                }
                catch (ConnectorTimeOutException)
                {
                    throw new DataBaseException(ex.Message, ex)
                    {
                        ExceptionType = DataBaseException.DataBaseExceptionType.ConnectionBroken
                    };
                }

                // ExceptionDispatchInfo rethrows the original exception with its first stack trace
                // kept, so the caller sees where the callback failed and not this line.
                ExceptionDispatchInfo.Capture(ex).Throw();
            }

            return default(T);
        }

    }
} // namespace
