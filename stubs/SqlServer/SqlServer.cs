// Stands in for SQL Server, which can't be had on these machines: SqlConnection, SqlCommand and
// SqlDataAdapter with only the members the page calls, handing the work on to SQLite through
// Mono.Data.Sqlite. They are in the global namespace, where C# finds them before the page's
// `using System.Data.SqlClient;`.
using System;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

public class SqlConnection : IDisposable
{
    internal readonly SqliteConnection Connection;

    public SqlConnection(string connectionString)
    {
        Connection = new SqliteConnection(connectionString);
    }

    public void Open()
    {
        Connection.Open();
    }

    public void Dispose()
    {
        Connection.Dispose();
    }
}

public class SqlCommand
{
    internal readonly SqliteCommand Command;

    public SqlCommand(string commandText, SqlConnection connection)
    {
        // SQL Server's SCOPE_IDENTITY() is SQLite's last_insert_rowid().
        Command = new SqliteCommand(commandText.Replace("SCOPE_IDENTITY()", "last_insert_rowid()"), connection.Connection);
        Parameters = new SqlParameterCollection(Command.Parameters);
    }

    public SqlParameterCollection Parameters { get; private set; }

    public object ExecuteScalar()
    {
        return Command.ExecuteScalar();
    }
}

public class SqlParameterCollection
{
    private readonly SqliteParameterCollection parameters;

    internal SqlParameterCollection(SqliteParameterCollection parameters)
    {
        this.parameters = parameters;
    }

    public DbParameter this[string parameterName]
    {
        get { return parameters[parameterName]; }
    }

    public DbParameter Add(string parameterName, SqlDbType dbType)
    {
        return Add(parameterName, dbType, 0, null);
    }

    public DbParameter Add(string parameterName, SqlDbType dbType, int size, string sourceColumn)
    {
        return parameters.Add(parameterName, dbType == SqlDbType.Int ? DbType.Int32 : DbType.String, size, sourceColumn);
    }
}

public class SqlDataAdapter
{
    public SqlCommand SelectCommand { get; set; }

    public int Fill(DataTable dataTable)
    {
        return new SqliteDataAdapter(SelectCommand.Command).Fill(dataTable);
    }
}
