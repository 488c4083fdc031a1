using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Maticsoft.DBUtility;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;
using PmsCoreDB;
using Xunit;
using static Pms.UserEvent.Tests.PluginFixture;

namespace Pms.UserEvent.Tests
{
    /// <summary>
    /// The jobs of the running plug-in: its three threads against the PLC, fleet and database, and its steps.
    /// </summary>
    [Collection("Plugin")]
    public class JobTests
    {
        private readonly PluginFixture plugin;

        /// <summary>
        /// xUnit passes in the single fixture instance shared by every class in the "Plugin"
        /// collection.
        /// </summary>
        public JobTests(PluginFixture plugin)
        {
            this.plugin = plugin;
        }

        [Fact]
        public void HeartbeatWatchJudgesEachWindowOnItsOwnSamples()
        {
            // The status must first be 1, so the later 0 shows a change caused by the stopped
            // heartbeat rather than a start-up value.
            Assert.True(WaitUntil(() => Global.PlcConnectionStatus == 1, 20000));
            plugin.HeartToggling = false;
            try
            {
                Assert.True(WaitUntil(() => Global.PlcConnectionStatus == 0, 20000));
            }
            finally
            {
                // Switched back on in finally, so later tests that need a connected PLC are not
                // left with a silent heartbeat even if the wait fails.
                plugin.HeartToggling = true;
            }
        }

        [Fact]
        public void HeartbeatToThePlcToggles()
        {
            var seen = new HashSet<byte>();
            // HashSet.Add gives false for a byte already seen, so the condition holds only when a
            // second distinct value arrives. For example, reads 0, 0, 1 give set sizes 1, 1, 2,
            // and the third read passes.
            Assert.True(WaitUntil(() => seen.Add(Read(Global.SendAGVHeart)) && seen.Count == 2, 3000));
        }

        [Fact]
        public void VehicleLoadIsUploadedAgainAfterThePlcClearsIt()
        {
            SetLoad(2, 3);
            // Zeroing DB3.14 stands for the PLC clearing it, so the wait passes only if the
            // plug-in writes 3 there again.
            Plc.Write("DB3.14", (byte)0);
            Assert.True(WaitUntil(() => Read("DB3.14") == 3));
        }

        [Fact]
        public void StationMaterialsAndVehicleAlarmsGoToThePlc()
        {
            // A material that is not a number fails a pass of the dock loop; the loop goes on.
            string bad = "x" + Guid.NewGuid().ToString("N");
            // The log file is "2" followed by today's yyyy-MM-dd date with .txt, in the Log folder
            // under CLog.CurrentDirectory.
            string dockLog = Path.Combine(CLog.CurrentDirectory, "Log", "2" + DateTime.Today.ToString("yyyy-MM-dd") + ".txt");
            try
            {
                // The material is unique per run, so text logged by an earlier run or test cannot
                // satisfy the wait.
                StationInformationDAL.Update(3, Global.StationEmpty, bad);
                Assert.True(WaitUntil(() => File.Exists(dockLog) && File.ReadAllText(dockLog).Contains(bad), 20000));
                StationInformationDAL.Update(3, Global.StationEmpty, "6");
                CCarrierController.Carriers[1].WarningObstacle = true;
                // DB3.10 is preset to 7, so reading 0 there can only come from the plug-in writing
                // it. The wait also expects station 3's material 6 at DB4.2.
                Plc.Write("DB3.10", (byte)7);
                // Alarm 10 as one byte at vehicle 1's exception address; 0 at vehicle 2's, which has none.
                Assert.True(WaitUntil(() => Read("DB4.2") == 6 && Read("DB3.0") == 10 && Read("DB3.10") == 0, 20000));
                CCarrierController.Carriers[1].WarningObstacle = false;
                // Clearing the warning must bring the alarm byte back to 0, not leave the last
                // alarm standing.
                Assert.True(WaitUntil(() => Read("DB3.0") == 0, 20000));
            }
            finally
            {
                // Restored in finally so other tests see vehicle 1 without the obstacle warning
                // and station 3 empty with material "0".
                CCarrierController.Carriers[1].WarningObstacle = false;
                StationInformationDAL.Update(3, Global.StationEmpty, "0");
            }
        }

        [Fact]
        public void ChangedMaterialNeedIsMarkedCalled()
        {
            Plc.Write("DB5.1", (byte)7);
            // Both dictionaries are keyed by the PLC address string. The test expects the new
            // value "7" cached and the entry marked IsTask.
            Assert.True(WaitUntil(() => Global.DBtoCallMaterialts["DB5.1"] == "7" && Global.dicDBtoCallMaterialts["DB5.1"].IsTask));
        }

        [Fact]
        public void PlcCallBecomesACallRowAndIsAnswered()
        {
            Plc.Write("DB1.1", (byte)6);
            Plc.Write("DB1.0", (byte)4);
            Plc.Write("DB1.2", (byte)4);
            // Both call addresses are expected to change from 4 to 5.
            Assert.True(WaitUntil(() => Read("DB1.0") == 5 && Read("DB1.2") == 5));
            // UNION ALL over the live and history tables finds each call row whether or not it has
            // been moved to history yet. Each row is formatted "TaskType:Materials".
            var rows = DbHelperSQL.Query("select TaskType, Materials from PLCCallTask union all select TaskType, Materials from HisPLCCallTask")
                .Tables[0].AsEnumerable().Select(r => $"{r[0]}:{r[1]}").ToList();
            Assert.Contains("4:6", rows);
            Assert.Contains("4:65535", rows);
        }

        [Fact]
        public void PendingCallBecomesAHostOrderForAnEmptyVehicle()
        {
            // Taking vehicle 2 offline keeps it from being chosen, so the call is matched against
            // vehicle 1, which is given load 0 below.
            CCarrierController.Carriers[2].Online = false;
            // S3 shares S1's material.
            StationInformationDAL.Update(3, Global.StationEmpty, "1");
            try
            {
                SetNeed("DB5.0", 1);
                StationInformationDAL.Update(1, Global.StationFill, "1");
                SetLoad(1, 0);
                Plc.Write("DB1.1", (byte)1);
                Plc.Write("DB1.0", (byte)4);
                COrderInfo order = null;
                // The lambda stores the found order for the asserts after the wait. Because &&
                // stops at a null order, order.OrderID is read only once it exists. The wait also
                // needs exactly one Successful history call row for that task and no TaskDatas
                // row.
                Assert.True(WaitUntil(() => (order = Orders("BookTemplateID='Task1' and Reserved1='1'").FirstOrDefault()) != null
                    && DbHelperSQL.Query("select * from HisPLCCallTask where TaskID=@TaskID and TaskStatus='Successful'", new SqlParameter("@TaskID", order.OrderID)).Tables[0].Rows.Count == 1
                    && TaskDatasDAL.GetList($"TaskID='{order.OrderID}'").Rows.Count == 0));
                Assert.Equal(1, order.CarrierType);
                Assert.Equal(Global.StationTasking, StationInformationDAL.GetStatus(1));
            }
            finally
            {
                // Vehicle 2 is put back online in finally, since the other tests expect it in the
                // fleet.
                CCarrierController.Carriers[2].Online = true;
                StationInformationDAL.Update(3, Global.StationEmpty, "0");
            }
        }

        [Fact]
        public void PlcPausesAndResumesVehicles()
        {
            var fleet = CCarrierController.Carriers;
            // DB2.6 acts on both vehicles: 1 pauses and 2 resumes, and after the resume the
            // plug-in clears the byte to 0.
            Plc.Write("DB2.6", (byte)1);
            Assert.True(WaitUntil(() => fleet[1].Paused && fleet[2].Paused));
            Plc.Write("DB2.6", (byte)2);
            Assert.True(WaitUntil(() => !fleet[1].Paused && !fleet[2].Paused && Read("DB2.6") == 0));

            // DB3.5 acts on vehicle 1 only. Vehicle 2 is checked just after vehicle 1 pauses, to
            // show it stayed running.
            Plc.Write("DB3.5", (byte)1);
            Assert.True(WaitUntil(() => fleet[1].Paused));
            Assert.False(fleet[2].Paused);
            Plc.Write("DB3.5", (byte)2);
            Assert.True(WaitUntil(() => !fleet[1].Paused && Read("DB3.5") == 0));
        }

        [Fact]
        public void TransparentDataIsCachedStoredAndMirrored()
        {
            // ReceiveTransparentData calls each registered receiver on this thread, in
            // registration order.
            CCarrierController.ReceiveTransparentData(new byte[] { 0x25, 0x01, 0x00, 0x02, 0x00, 0x70, 0x00, 0x00 });
            Assert.True(WaitUntil(() => Global.dicAGVtoFetalID.TryGetValue(1, out var load) && load == "2" && Read("DB3.4") == 2));
            // Single fails on zero or several rows, so storing a load must replace vehicle 1's row
            // rather than add another.
            Assert.Equal("2", AGVAboveFetalToolInformationDAL.GetList(" where AGVID=1").Single().Meaterials);
        }

        [Fact]
        public void BadPacketIsDroppedAndTheNextTaken()
        {
            // Nothing is asserted. The test fails only if SetLoad or the frame hand-off throws,
            // and ReceiveTransparentData lets a receiver's exception reach the test.
            SetLoad(1, 0);
            Thread.Sleep(200);
            CCarrierController.ReceiveTransparentData(new byte[] { 0x25, 0x01, 0x00, 0x03, 0x00, 0x71, 0x00, 0x00 });
            SetLoad(1, 3);
        }

        [Fact]
        public void UnloadDoneEmptiesTheOrdersStation()
        {
            StationInformationDAL.Update(2, Global.StationFill, "2");
            DBHost.Instance.OrderData.Add(new COrderInfo { OrderID = "unload", OrderType = 1, Reserved1 = "2" });
            // The order's Reserved1 "2" names the station emptied at the end step. A task ID with
            // no order must give IsSuccessed false.
            Assert.True(Step(61000, "end", "unload", 1).IsSuccessed);
            Assert.Equal($"{Global.StationEmpty} 0", $"{StationInformationDAL.GetStatus(2)} {StationInformationDAL.GetMaterials(2)}");
            Assert.False(Step(61000, "end", "missing", 1).IsSuccessed);
        }

        [Fact]
        public void LoadDoneFillsTheOrdersStationWithTheVehiclesLoad()
        {
            SetLoad(2, 3);
            StationInformationDAL.Update(3, Global.StationEmpty, "0");
            DBHost.Instance.OrderData.Add(new COrderInfo { OrderID = "load", OrderType = 2, Reserved2 = "3" });
            // Reserved2 "3" names the station that is filled with vehicle 2's load 3. The
            // vehicle's cached load and stored row are then expected to read "0".
            Assert.True(Step(62000, "end", "load", 2).IsSuccessed);
            Assert.Equal($"{Global.StationFill} 3", $"{StationInformationDAL.GetStatus(3)} {StationInformationDAL.GetMaterials(3)}");
            Assert.Equal("0", Global.dicAGVtoFetalID[2]);
            Assert.Equal("0", AGVAboveFetalToolInformationDAL.GetList(" where AGVID=2").Single().Meaterials);
            Assert.False(Step(62000, "end", "missing", 2).IsSuccessed);
            // Resets station 3 for later tests that expect it empty.
            StationInformationDAL.Update(3, Global.StationEmpty, "0");
        }

        [Fact]
        public void ASideHandshakeSucceedsOnlyOnThePlcEcho()
        {
            Plc.Write("DB2.0", (byte)0);
            // With DB2.0 at 0 the step is expected to fail. It succeeds once DB2.0 holds 1, and
            // then DB2.1, DB2.8 and DB2.7 all read 1.
            Assert.False(Step(63001, "end", "A", 1).IsSuccessed);
            Plc.Write("DB2.0", (byte)1);
            Assert.True(Step(63001, "end", "A", 1).IsSuccessed);
            Assert.Equal(new byte[] { 1, 1, 1 }, Read("DB2.1", "DB2.8", "DB2.7"));
            Plc.Write("DB2.0", (byte)2);
            // Each later A-side step passes once DB2.0 holds the next value. After step 63003,
            // DB2.1 reads 4 and DB2.11 reads 0.
            Assert.True(Step(63002, "end", "A", 1).IsSuccessed);
            Assert.Equal(new byte[] { 2, 1, 0, 0 }, Read("DB2.1", "DB2.11", "DB2.8", "DB2.7"));
            Plc.Write("DB2.0", (byte)3);
            Assert.True(Step(63003, "end", "A", 1).IsSuccessed);
            Assert.Equal(new byte[] { 4, 0 }, Read("DB2.1", "DB2.11"));
        }

        [Fact]
        public void BSideHandshakeEndsWithTheVehiclesNextOrder()
        {
            Plc.Write("DB2.2", (byte)3);
            Assert.True(Step(63004, "end", "B", 1).IsSuccessed);
            Assert.Equal(new byte[] { 1, 1 }, Read("DB2.3", "DB2.12"));
            Plc.Write("DB2.2", (byte)0);
            // Step 63005 fails while DB2.2 is 0 and passes once it is 4.
            Assert.False(Step(63005, "end", "B", 1).IsSuccessed);
            Plc.Write("DB2.2", (byte)4);
            Assert.True(Step(63005, "end", "B", 1).IsSuccessed);
            Assert.Equal(new byte[] { 2, 1, 1 }, Read("DB2.3", "DB2.9", "DB2.10"));
            // Only the start stage's PLC writes are checked here, not its IsSuccessed.
            Step(63006, "start", "B", 1);
            Assert.Equal(new byte[] { 0, 0, 0 }, Read("DB2.9", "DB2.12", "DB2.10"));

            // A call wants the material vehicle 1 carries: the next order is a transfer (Task4).
            SetLoad(1, 5);
            SetNeed("DB5.1", 5);
            StationInformationDAL.Update(3, Global.StationEmpty, "1");
            try
            {
                Assert.True(Step(63006, "end", "B", 1).IsSuccessed);
            }
            finally
            {
                StationInformationDAL.Update(3, Global.StationEmpty, "0");
            }
            // DB2.3 reads 3 after the end step.
            Assert.Equal(3, Read("DB2.3"));
            // Single also fails if another test left a Task4 order with priority 5.
            Assert.Equal(1, Assert.Single(Orders("BookTemplateID='Task4' and OrderPriority=5")).CarrierType);
        }
    }
}
