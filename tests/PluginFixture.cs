using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using HslCommunication.Profinet.Siemens;
using Pms.EventLibrary.SystemEvent;
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pms.UserEvent.Tests
{
    /// <summary>
    /// Plays the host once for the run, as the dispatch system does once a process: vehicles 1 (type 0) and 2
    /// (type 1) in the fleet, the plug-in created, Initial() called and SystemStarted(true) raised on a new
    /// catalog. It also plays the PLC's program, toggling the PLC heart byte while HeartToggling is set.
    /// </summary>
    public class PluginFixture : IDisposable
    {
        public static SiemensS7Net Plc;
        public volatile bool HeartToggling = true;
        private volatile bool stopped;

        public PluginFixture()
        {
            File.Delete(Path.Combine(AppContext.BaseDirectory, "BelvirioQRCodeDB2.db"));
            CCarrierController.Carriers[1] = new CCarrier { ID = 1, Type = 0 };
            CCarrierController.Carriers[2] = new CCarrier { ID = 2, Type = 1 };
            new CUserEventHost().Initial();
            CSystemEventHandler.Instance.RaiseSystemStarted(true);
            Plc = new SiemensS7Net(SiemensPLCS.S1500, Global.dockIPSetting.PLCIPAddress);
            new Thread(() =>
            {
                for (byte heart = 0; !stopped; Thread.Sleep(300))
                {
                    if (HeartToggling)
                    {
                        Plc.Write(Global.PLCHeartDB, heart ^= 1);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            stopped = true;
        }

        public static bool WaitUntil(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }

        public static byte Read(string address)
        {
            return Plc.ReadByte(address).Content;
        }

        public static byte[] Read(params string[] addresses)
        {
            return addresses.Select(Read).ToArray();
        }

        public static P_StepBookExecuteEventArgs Step(int behaviour, string stage, string taskId, int carrier)
        {
            var e = new P_StepBookExecuteEventArgs { TaskBook = new CTaskBook { TaskID = taskId, Carrier = carrier } };
            BaseStepBookEvent.Raise(behaviour, stage, e);
            return e;
        }

        public static List<COrderInfo> Orders(string where)
        {
            Global.taskControl.GetOrderList(where, "", out var orders, out _);
            return orders;
        }

        /// <summary>
        /// The vehicle reports its load code (0, or 1 to 8) in transparent data until the plug-in has taken it.
        /// </summary>
        public static void SetLoad(int vehicle, int load)
        {
            byte code = (byte)(load == 0 ? 0 : 110 + load);
            Assert.True(WaitUntil(() =>
            {
                CCarrierController.ReceiveTransparentData(new byte[] { 0x25, (byte)vehicle, 0x00, 0x02, 0x00, code, 0x00, 0x00 });
                return WaitUntil(() => Global.dicAGVtoFetalID.TryGetValue(vehicle, out var cached) && cached == load.ToString(), 300);
            }));
        }

        /// <summary>
        /// The PLC asks anew for a material at a need address.
        /// </summary>
        public static void SetNeed(string address, byte material)
        {
            Plc.Write(address, (byte)0);
            Assert.True(WaitUntil(() => Global.dicDBtoCallMaterialts[address].Materialts == "0"));
            Plc.Write(address, material);
            Assert.True(WaitUntil(() => Global.dicDBtoCallMaterialts[address].Materialts == material.ToString()));
        }

        /// <summary>
        /// Runs the example host in a copy of this folder without one of its settings files, and gives the folder.
        /// </summary>
        public static string RunHost(string input, string missingSetting, out string output)
        {
            string dir = Directory.CreateTempSubdirectory("host").FullName;
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(AppContext.BaseDirectory, file);
                if (relative.EndsWith(".db") || Path.GetFileName(relative) == missingSetting)
                {
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, relative)));
                File.Copy(file, Path.Combine(dir, relative));
            }
            output = RunHostIn(dir, input);
            return dir;
        }

        /// <summary>
        /// Runs the example host in a folder with this standard input, and gives what it printed.
        /// </summary>
        public static string RunHostIn(string dir, string input)
        {
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", Path.Combine(dir, "example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using var process = Process.Start(start);
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [CollectionDefinition("Plugin")]
    public class PluginCollection : ICollectionFixture<PluginFixture>
    {
    }
}
