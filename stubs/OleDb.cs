// Stand-in for System.Data.OleDb with the Excel (ACE) provider, which works on Windows only. It hands on to
// ExcelDataReader: the connection string's Data Source is the workbook, "Select * From [NAME$]" names the sheet,
// and, as with the plug-in's HDR=YES, the sheet's first row gives the column names. Empty cells are DBNull.
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }
    }

    public class OleDbDataAdapter
    {
        private readonly string selectCommandText;
        private readonly OleDbConnection selectConnection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            this.selectCommandText = selectCommandText;
            this.selectConnection = selectConnection;
        }

        /// <summary>
        /// Adds the sheet's rows to the table and gives their count.
        /// </summary>
        public int Fill(DataTable dataTable)
        {
            var settings = new DbConnectionStringBuilder { ConnectionString = selectConnection.ConnectionString };
            string sheet = Regex.Match(selectCommandText, @"\[(.+)\$\]").Groups[1].Value;
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using var stream = File.OpenRead(Convert.ToString(settings["Data Source"]));
            using var reader = ExcelReaderFactory.CreateReader(stream);
            do
            {
                if (reader.Name != sheet)
                {
                    continue;
                }
                int added = 0;
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = reader.GetValue(i) ?? DBNull.Value;
                    }
                    if (dataTable.Columns.Count == 0)
                    {
                        foreach (object name in values)
                        {
                            dataTable.Columns.Add(Convert.ToString(name));
                        }
                        continue;
                    }
                    dataTable.Rows.Add(values);
                    added++;
                }
                return added;
            } while (reader.NextResult());
            throw new InvalidOperationException($"The workbook has no sheet named '{sheet}'.");
        }
    }
}
