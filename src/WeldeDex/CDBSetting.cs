/*
 * Loads SQL Server login settings from an XML file at Global.CDBpath and turns them into a
 * connection string. CDBSettingData is the XML shape and carries fallback defaults. CDBSetting
 * keeps the loaded data and the resulting string in static fields that InitDBSetting fills.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Pms.UserEvent.Model;

namespace WeldeDex
{
    public class CDBSettingData
    {
        public string DataSource = ".";
        public string InitialCatalog = "BelvirioQRCodeDB2";
        public string uid = "sa";
        public string pwd = "YOUR_PASSWORD";
    }

    public class CDBSetting
    {
		public static CDBSettingData g_DBSetting = new CDBSettingData();
        

        public static string g_ConnectionString = "Data Source=.;Initial Catalog=ss;Integrated Security=True";

        public static string kwg_ConnectionString = "Data Source=.;Initial Catalog=ss;Integrated Security=True";
        public static void InitDBSetting()
        {
            // A missing file is created empty, and the default connection string is kept.
            if (!File.Exists(Global.CDBpath))
            {
                // Dispose closes the handle that File.Create opens, so the new file is not left
                // locked.
                File.Create(Global.CDBpath).Dispose();
                return;
            }

            // If reading or deserializing fails, as it does for the empty file made above, the error
            // is written to the console and g_ConnectionString is left as it was, like a missing file.
            XmlSerializer mySerializer = new XmlSerializer(g_DBSetting.GetType());
            try
            {
                using (TextReader reader = new StreamReader(Global.CDBpath))
                {
                    g_DBSetting = (CDBSettingData)mySerializer.Deserialize(reader);
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
                return;
            }

            // With DataSource srv, catalog Prod and uid app, this gives Data Source=srv;Initial
            // Catalog=Prod;Integrated Security=false;uid=app;pwd= followed by the stored password.
            g_ConnectionString = string.Format(
                "Data Source={0};Initial Catalog={1};Integrated Security=false;uid={2};pwd={3}",
                g_DBSetting.DataSource, g_DBSetting.InitialCatalog,
                g_DBSetting.uid, g_DBSetting.pwd);
        }
    }
}
