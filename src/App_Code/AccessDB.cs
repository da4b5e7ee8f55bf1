/*
 * Runs stored procedures or SQL text against MySQL through one connection and one shared parameter
 * array. Callers call Open, then CreateParameters, then AddParameters for every slot, then one
 * Execute method. Each Execute disposes the connection, so Open must be called again before the
 * next call. Output values stay readable in Parameters afterwards.
 */
using System;
using System.Configuration;
using System.Data;
using MySqlConnector;

public class AccessDB
{
    /// <summary>
    /// Each AccessDB builds its own DBManager from the configuration entry named ConnectionString.
    /// </summary>
    public DBManager dbManager = new DBManager(ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString);
}

public class DBManager
{
    private string connectionString;
    private MySqlConnection connection;
    public MySqlParameter[] Parameters;

    public DBManager(string connectionString)
    {
        this.connectionString = connectionString;
    }

    public void Open()
    {
        connection = new MySqlConnection(connectionString);
        connection.Open();
    }

    public void CreateParameters(int count)
    {
        Parameters = new MySqlParameter[count];
    }

    public void AddParameters(int index, string name, object value, string direction, int size)
    {
        // direction is parsed by member name, so "Input" and "Output" map to ParameterDirection
        // values, and any other name throws.
        Parameters[index] = new MySqlParameter { ParameterName = name, Value = value, Size = size, Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), direction) };
    }

    private MySqlCommand CreateCommand(CommandType commandType, string commandText)
    {
        MySqlCommand command = new MySqlCommand(commandText, connection);
        command.CommandType = commandType;
        // The command gets the very parameter objects held in Parameters, which is how callers
        // read output values back from that array after executing.
        command.Parameters.AddRange(Parameters);
        return command;
    }

    public DataSet ExecuteDataSet(CommandType commandType, string commandText)
    {
        DataSet ds = new DataSet();
        using (connection)
            new MySqlDataAdapter(CreateCommand(commandType, commandText)).Fill(ds);
        return ds;
    }

    public int ExecuteNonQuery(CommandType commandType, string commandText)
    {
        using (connection)
            return CreateCommand(commandType, commandText).ExecuteNonQuery();
    }
}
