// The host runner: it plays the AGV dispatch system that loads the plug-in, and no more. It creates
// CUserEventHost, calls Initial(), raises SystemStarted(true), then obeys the lines it reads until the end:
//   carrier ID TYPE [offline] [WarningName ...]   add or replace a vehicle (online unless 'offline')
//   fleet                                         list vehicles: id, type, online, paused
//   frame B0 B1 B2 B3 B4 B5 B6 B7                 a vehicle's transparent data, hex bytes
//   plc ADDRESS [VALUE]                           read, or write, one byte of the PLC at the configured address
//   step BEHAVIOUR create|start|exec|end TASKID CARRIER   raise that step event, print IsSuccessed
//   orders                                        list the host's orders and their fields
//   wait MS                                       sleep
using System;
using System.Data;
using System.Linq;
using System.Threading;
using HslCommunication.Profinet.Siemens;
using Pms.EventLibrary.SystemEvent;
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using Pms.UserEvent;
using Pms.UserEvent.Model;
using PmsCoreDB;

var host = new CUserEventHost();
host.Initial();
CSystemEventHandler.Instance.RaiseSystemStarted(true);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        switch (words[0])
        {
            case "carrier":
                var carrier = new CCarrier { ID = int.Parse(words[1]), Type = int.Parse(words[2]), Online = !words.Contains("offline") };
                foreach (string warning in words.Skip(3).Where(w => w != "offline"))
                {
                    var field = typeof(CCarrier).GetField(warning);
                    if (field == null || !warning.StartsWith("Warning"))
                    {
                        throw new ArgumentException($"No warning named '{warning}'.");
                    }
                    field.SetValue(carrier, true);
                }
                CCarrierController.Carriers[carrier.ID] = carrier;
                break;
            case "fleet":
                foreach (var c in CCarrierController.Carriers.Values.OrderBy(c => c.ID))
                {
                    Console.WriteLine($"{c.ID} type={c.Type} online={c.Online} paused={c.Paused}");
                }
                break;
            case "frame":
                CCarrierController.ReceiveTransparentData(words.Skip(1).Select(b => Convert.ToByte(b, 16)).ToArray());
                break;
            case "plc":
                var plc = new SiemensS7Net(SiemensPLCS.S1500, Global.dockIPSetting.PLCIPAddress);
                if (words.Length > 2)
                {
                    var written = plc.Write(words[1], byte.Parse(words[2]));
                    if (!written.IsSuccess)
                    {
                        Console.WriteLine(written.Message);
                    }
                }
                else
                {
                    var read = plc.ReadByte(words[1]);
                    Console.WriteLine(read.IsSuccess ? read.Content.ToString() : read.Message);
                }
                break;
            case "step":
                var e = new P_StepBookExecuteEventArgs { TaskBook = new CTaskBook { TaskID = words[3], Carrier = int.Parse(words[4]) } };
                BaseStepBookEvent.Raise(int.Parse(words[1]), words[2], e);
                Console.WriteLine(e.IsSuccessed);
                break;
            case "orders":
                var orders = DBHost.Instance.OrderData.GetList("").Tables[0];
                foreach (DataRow row in orders.Rows)
                {
                    Console.WriteLine(string.Join(" ", orders.Columns.Cast<DataColumn>().Select(c => $"{c.ColumnName}={row[c]}")));
                }
                break;
            case "wait":
                Thread.Sleep(int.Parse(words[1]));
                break;
            default:
                Console.WriteLine($"Unknown command '{words[0]}'.");
                break;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex.Message);
    }
}
host.Dispose();
