// Stand-in for Oracle's managed client (Oracle.ManagedDataAccess.Client), which cannot be restored
// for net48 here. It holds only the members that cDbOracle calls and hands every statement on to
// Npgsql, so the PostgreSQL server started by stubs/start-database stands in for the Oracle server.
// Data Source is EZConnect, host:port/service, taken as PostgreSQL host, port and database.
using System;
using System.Data.Common;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection m_Connection;

        public OracleConnection(string connectionString)
        {
            DbConnectionStringBuilder oracle = new DbConnectionStringBuilder();
            oracle.ConnectionString = connectionString;
            string dataSource = (string)oracle["Data Source"];
            int slash = dataSource.IndexOf('/');
            string[] hostPort = dataSource.Substring(0, slash).Split(':');

            NpgsqlConnectionStringBuilder postgres = new NpgsqlConnectionStringBuilder();
            postgres.Host = hostPort[0];
            if (hostPort.Length > 1)
                postgres.Port = int.Parse(hostPort[1]);
            postgres.Database = dataSource.Substring(slash + 1);
            postgres.Username = (string)oracle["User Id"];
            postgres.Password = (string)oracle["Password"];
            m_Connection = new NpgsqlConnection(postgres.ConnectionString);
        }

        public void Open()
        {
            m_Connection.Open();
        }

        public void Dispose()
        {
            m_Connection.Dispose();
        }
    }

    public class OracleCommand : IDisposable
    {
        private readonly NpgsqlCommand m_Command;

        public OracleCommand(string commandText, OracleConnection connection)
        {
            m_Command = new NpgsqlCommand(commandText, connection == null ? null : connection.m_Connection);
            Parameters = new OracleParameterCollection(m_Command);
        }

        public OracleParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            return m_Command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return m_Command.ExecuteScalar();
        }

        public DbDataReader ExecuteReader()
        {
            return m_Command.ExecuteReader();
        }

        public void Dispose()
        {
            m_Command.Dispose();
        }
    }

    public class OracleParameterCollection
    {
        private readonly NpgsqlCommand m_Command;

        internal OracleParameterCollection(NpgsqlCommand command)
        {
            m_Command = command;
        }

        /// <summary>Binds a value to the :name placeholder of the statement.</summary>
        public void Add(string name, object value)
        {
            m_Command.Parameters.AddWithValue(name, value);
        }
    }
}
