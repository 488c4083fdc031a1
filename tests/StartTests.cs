/*
 * Runs against the shared plug-in fixture and checks what the host's start set up: the database
 * catalog, the PLC addresses read from settings, the day log and its rollover, the fixture-tool
 * list and the station data-access calls. Two tests also launch the example host in a temporary
 * copy of the output folder with one settings file left out, then judge its fallback from the
 * files it leaves and what it prints. Every test reads the same static Global state and catalog,
 * so all of them sit in the "Plugin" collection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Maticsoft.DBUtility;
using Pms.UserEvent.Model;
using Xunit;
using static Pms.UserEvent.Tests.PluginFixture;

namespace Pms.UserEvent.Tests
{
    /// <summary>
    /// The plug-in's start, its settings, its log and the calls that no running job reaches.
    /// </summary>
    [Collection("Plugin")]
    public class StartTests
    {
        [Fact]
        public void HostRaisingAStepReachesItsBehaviour()
        {
            // Behaviour 63005 at stage "exec", task "x", vehicle 1; only the IsSuccessed flag set
            // by the handler is checked.
            Assert.True(Step(63005, "exec", "x", 1).IsSuccessed);
        }

        [Fact]
        public void InitialReadsTheDatabaseSetting()
        {
            Assert.Contains("Initial Catalog=BelvirioQRCodeDB2;", DbHelperSQL.connectionString);
            // The fixture's new catalog holds three stations at this point; the row added in
            // DataAccessCallsRunThroughTheSqlStandIn is deleted again there.
            Assert.Equal(3, StationInformationDAL.GetList("").Tables[0].Rows.Count);

            // Without CDBSetting.xml an empty one is made and the default string, catalog "ss", stands;
            // on the next start that empty file is reported and the default still stands.
            string dir = RunHost("", "CDBSetting.xml", out _);
            try
            {
                // The file made in place of the missing one is empty, and the default catalog "ss"
                // yields ss.db beside example.dll.
                Assert.Equal(0, new FileInfo(Path.Combine(dir, "Plugins/DORLELIO/Config/CDBSetting.xml")).Length);
                Assert.True(File.Exists(Path.Combine(dir, "ss.db")));
                // A second run in the same folder parses that empty file and prints the XML error,
                // yet still never creates the configured catalog's file.
                Assert.Contains("There is an error in XML document", RunHostIn(dir, ""));
                Assert.False(File.Exists(Path.Combine(dir, "BelvirioQRCodeDB2.db")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void SystemStartLoadsTheSettingsAndConnectsThePlc()
        {
            Assert.True(Global.connect.IsSuccess);
            // Joining the five settings into one string lets a single assertion show every value
            // on failure.
            Assert.Equal("DB2.0 DB2.1 DB2.2 DB2.3 5", $"{Global.AReadInformation} {Global.AWriteInformation} {Global.BReadInformation} {Global.BWriteInformation} {Global.MonitorTime}");
            // OrderBy makes the check independent of the order in which calls were loaded.
            Assert.Equal(new[] { "Call1 DB1.0 DB1.1 5 4 1", "Call2 DB1.2 DB1.3 5 4 0" },
                Global.callCarToDBs.Select(c => $"{c.CallName} {c.CallPlcDB} {c.GetFetalToolDB} {c.writeAddress} {c.type} {c.IsReadData}").OrderBy(c => c));
            // For each vehicle the addresses come as exception, upload, control, so vehicle 1
            // gives DB3.0 DB3.4 DB3.5.
            Assert.Equal("DB3.0 DB3.4 DB3.5 DB3.10 DB3.14 DB3.15", string.Join(" ", new[] { 1, 2 }.Select(id =>
                $"{Global.dicAGVUploadExceptionToDB[id]} {Global.dicAGVUploadToDB[id]} {Global.dicControlSingleAGVToDB[id]}")));
            Assert.Equal("DB4.0 DB4.1 DB4.2", string.Join(" ", new[] { "S1", "S2", "S3" }.Select(s => Global.dicKwToDB[s])));
            Assert.Equal(new[] { "DB5.0", "DB5.1" }, Global.listCallMaterialDB);

            // Without DockIPSetting.xml the rest is skipped: no call is configured, so a call is not answered.
            string dir = RunHost("plc DB1.0 4\nwait 600\nplc DB1.0\n", "DockIPSetting.xml", out string output);
            // The copy is deleted before asserting, so a failed check leaves no temporary folder
            // behind.
            Directory.Delete(dir, true);
            Assert.Contains("There is an error in XML document", output);
            Assert.EndsWith("4", output.Trim());
        }

        [Fact]
        public void LogWritesTheDayFileAndRollsItOverPastOneMegabyte()
        {
            // A fresh GUID name gives a day file no earlier run has touched.
            string name = "Roll" + Guid.NewGuid().ToString("N");
            string file = Path.Combine(CLog.CurrentDirectory, "Log", name + DateTime.Today.ToString("yyyy-MM-dd") + ".txt");
            CLog.log.WriteLog(name, "first");
            Assert.Contains("first", File.ReadAllText(file));

            // Padding with 1,048,576 characters puts the file past one megabyte, so the next write
            // triggers the rollover.
            File.AppendAllText(file, new string('x', 1024 * 1024));
            CLog.log.WriteLog(name, "second");
            // After the roll the day file is empty, and the single HisLog backup matched by name
            // ends with the new line.
            Assert.Equal(0, new FileInfo(file).Length);
            string backup = Assert.Single(Directory.GetFiles(Path.Combine(CLog.CurrentDirectory, "HisLog"), $"*_{name}*_.txt"));
            Assert.EndsWith("second", File.ReadAllText(backup));
        }

        [Fact]
        public void FixtureToolSettingReadsTheVehicleList()
        {
            // The list is written straight to the settings path: vehicle 1 holds 2, vehicle 2
            // holds 0.
            File.WriteAllText(Global.AGVAboveFetalToolSettingPath, "<?xml version=\"1.0\"?><ArrayOfAGVAboveFetalTool>"
                + "<AGVAboveFetalTool><AGVID>1</AGVID><Meaterials>2</Meaterials></AGVAboveFetalTool>"
                + "<AGVAboveFetalTool><AGVID>2</AGVID><Meaterials>0</Meaterials></AGVAboveFetalTool></ArrayOfAGVAboveFetalTool>");
            AGVAboveFetalToolSetting.InitAGVAboveFetalToolSetting();
            Assert.Equal("1:2 2:0", string.Join(" ", AGVAboveFetalToolSetting.listAGVAboveFetalTools.Select(t => $"{t.AGVID}:{t.Meaterials}")));
        }

        [Fact]
        public void DataAccessCallsRunThroughTheSqlStandIn()
        {
            // A full station holding nothing: no order the running plug-in makes can pick it.
            DbHelperSQL.ExecuteSql("insert into StationInformation (ID, Name, Materials, Status, JobIndex) values (@ID, @Name, '0', 2, @ID)",
                new SqlParameter("@ID", 9), new SqlParameter("@Name", "S9"));
            Assert.Equal(2, StationInformationDAL.GetStatus(9));
            Assert.Equal("0", StationInformationDAL.GetMaterials(9));
            Assert.Equal(Tuple.Create(9, true), StationInformationDAL.GetID("S9"));
            // S1 resolving to 1 shows name lookups also reach the fixture's own rows.
            Assert.Equal(Tuple.Create(1, true), StationInformationDAL.GetID("S1"));
            // Update(9, 4, 5) stores 4 as LocationX and 5 as LocationY, as the next read shows.
            Assert.True(StationInformationDAL.Update(9, 4, 5));
            var station = StationInformationDAL.GetList("ID=9").Tables[0].Rows[0];
            Assert.Equal("4 5", $"{station["LocationX"]} {station["LocationY"]}");
            Assert.True(StationInformationDAL.Delete(9));
            // A name with no row gives the pair (-1, false).
            Assert.Equal(Tuple.Create(-1, false), StationInformationDAL.GetID("S9"));

            AGVAboveFetalToolInformationDAL.Add(new AGVAboveFetalTool { AGVID = 9, Meaterials = "1" });
            // Delete matches on AGVID alone, so the Meaterials value given to Add is not needed to
            // remove the row.
            AGVAboveFetalToolInformationDAL.Delete(new AGVAboveFetalTool { AGVID = 9 });
            Assert.Empty(AGVAboveFetalToolInformationDAL.GetList(" where AGVID=9"));
        }
    }
}
