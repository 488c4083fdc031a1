// Stand-in for Maticsoft.DBUtility.DbHelperSQL and the SQL Server behind it, neither of which can be had here.
// It hands each statement on to SQLite: every Initial Catalog of the connection string is the file <catalog>.db
// in the program folder, made new from Sql/CreateTables.sql. One SQL Server form that the plug-in sends and
// SQLite lacks is rewritten: "delete T where ...".
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Maticsoft.DBUtility
{
    public abstract class DbHelperSQL
    {
        public static string connectionString = "";

        private static readonly object gate = new object();

        /// <summary>
        /// Runs a query; columns declared int come back as Int32, all others as text.
        /// </summary>
        public static DataSet Query(string SQLString, params SqlParameter[] cmdParms)
        {
            lock (gate)
            {
                using var connection = Open();
                using var reader = Command(connection, SQLString, cmdParms).ExecuteReader();
                var table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    bool isInt = reader.GetDataTypeName(i).ToUpperInvariant().Contains("INT");
                    table.Columns.Add(reader.GetName(i), isInt ? typeof(int) : typeof(string));
                }
                while (reader.Read())
                {
                    var row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        object value = reader.GetValue(i);
                        row[i] = value is DBNull ? value : table.Columns[i].DataType == typeof(int) ? Convert.ToInt32(value) : Convert.ToString(value);
                    }
                    table.Rows.Add(row);
                }
                var dataSet = new DataSet();
                dataSet.Tables.Add(table);
                return dataSet;
            }
        }

        /// <summary>
        /// Runs a statement and gives the number of rows it changed.
        /// </summary>
        public static int ExecuteSql(string SQLString, params SqlParameter[] cmdParms)
        {
            lock (gate)
            {
                using var connection = Open();
                return Command(connection, SQLString, cmdParms).ExecuteNonQuery();
            }
        }

        private static SqliteCommand Command(SqliteConnection connection, string sql, SqlParameter[] parameters)
        {
            sql = Regex.Replace(sql, @"^\s*delete\s+(?!from\s)", "delete from ", RegexOptions.IgnoreCase);
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.ParameterName, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        private static SqliteConnection Open()
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string file = Path.Combine(AppContext.BaseDirectory, settings["Initial Catalog"] + ".db");
            bool isNew = !File.Exists(file);
            var connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            if (isNew)
            {
                using var create = connection.CreateCommand();
                create.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Sql", "CreateTables.sql"));
                create.ExecuteNonQuery();
            }
            return connection;
        }
    }
}
