// Stand-in for the AGV dispatch system (the host) that loads the plug-in: its event library, its fleet and
// order controllers and its order database. It is not the dispatch system; it holds only what the plug-in
// calls, plus the calls a host makes to raise events, keep vehicles and hand on a vehicle's bytes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Enums;
using Pms.InternalInterface.Models;

namespace Pms.EventLibrary
{
    /// <summary>
    /// What the host creates from a plug-in and starts with Initial().
    /// </summary>
    public interface IPmsEvent
    {
        void Initial();
        void Dispose();
    }
}

namespace Pms.EventLibrary.SystemEvent
{
    public class CSystemEventHandler
    {
        public static CSystemEventHandler Instance { get; } = new CSystemEventHandler();

        public event EventHandler<bool> SystemStarted;

        /// <summary>
        /// The host raises this once it has started, or failed to start.
        /// </summary>
        public void RaiseSystemStarted(bool startSuccess)
        {
            SystemStarted?.Invoke(this, startSuccess);
        }
    }
}

namespace Pms.EventLibrary.TaskEventArgs
{
    public class CTaskBook
    {
        public string TaskID;
        public int Carrier;
    }

    public class P_StepBookCreateEventArgs : EventArgs
    {
        public CTaskBook TaskBook;
        public bool IsSuccessed;
    }

    public class P_StepBookExecuteEventArgs : P_StepBookCreateEventArgs
    {
    }

    public class P_TaskBookCreateEventArgs : EventArgs
    {
    }

    public class P_TaskBookExecuteEventArgs : EventArgs
    {
    }

    public class P_OrderEventArgs : EventArgs
    {
    }
}

namespace Pms.EventLibrary.TaskEvent
{
    /// <summary>
    /// A step behaviour; creating one registers it under its behaviour number.
    /// </summary>
    public abstract class BaseStepBookEvent
    {
        private static readonly ConcurrentDictionary<int, BaseStepBookEvent> behaviours = new ConcurrentDictionary<int, BaseStepBookEvent>();

        protected BaseStepBookEvent(int behaviour)
        {
            behaviours[behaviour] = this;
        }

        protected abstract void StepBookCreate(object sender, P_StepBookCreateEventArgs e);
        protected abstract void StepBookStarted(object sender, P_StepBookExecuteEventArgs e);
        protected abstract void StepBookExecuting(object sender, P_StepBookExecuteEventArgs e);
        protected abstract void StepBookEnd(object sender, P_StepBookExecuteEventArgs e);

        /// <summary>
        /// The host raises a stage (create, start, exec or end) of the step registered under a behaviour number.
        /// </summary>
        public static void Raise(int behaviour, string stage, P_StepBookExecuteEventArgs e)
        {
            if (!behaviours.TryGetValue(behaviour, out var step))
            {
                throw new ArgumentException($"No step is registered under behaviour {behaviour}.");
            }
            switch (stage)
            {
                case "create": step.StepBookCreate(null, e); break;
                case "start": step.StepBookStarted(null, e); break;
                case "exec": step.StepBookExecuting(null, e); break;
                case "end": step.StepBookEnd(null, e); break;
                default: throw new ArgumentException($"Unknown step stage '{stage}'.");
            }
        }
    }

    public abstract class BaseTaskBookEvent
    {
        protected BaseTaskBookEvent(int behaviour)
        {
        }

        protected abstract void TaskBookCreate(object sender, P_TaskBookCreateEventArgs e);
        protected abstract void TaskBookStarted(object sender, P_TaskBookExecuteEventArgs e);
        protected abstract void TaskBookExecuting(object sender, P_TaskBookExecuteEventArgs e);
        protected abstract void TaskBookFinished(object sender, P_TaskBookExecuteEventArgs e);
        protected abstract void TaskBookChanged(object sender, P_TaskBookExecuteEventArgs e);
    }

    public abstract class BaseOrderEvent
    {
        protected abstract void OrderBeginCreate(object sender, P_OrderEventArgs e);
        protected abstract void OrderStarted(object sender, P_OrderEventArgs e);
        protected abstract void OrderAssignedCarrier(object sender, P_OrderEventArgs e);
        protected abstract void OrderExecuting(object sender, P_OrderEventArgs e);
        protected abstract void OrderException(object sender, P_OrderEventArgs e);
        protected abstract void OrderCanceled(object sender, P_OrderEventArgs e);
        protected abstract void OrderChanged(object sender, P_OrderEventArgs e);
        protected abstract void OrderFinished(object sender, P_OrderEventArgs e);
        protected abstract void OrderCarrierNeedRelease(object sender, P_OrderEventArgs e);
        protected abstract void OrderTemplateSelecting(object sender, P_OrderEventArgs e);
    }
}

namespace Pms.InternalInterface.Enums
{
    public enum EFailCode
    {
        None = 0,
        NotFound = 1,
        AlreadyExists = 2,
    }

    public enum EOrderState
    {
        New = 0,
    }
}

namespace Pms.InternalInterface.Models
{
    public class CCarrier
    {
        public int ID;
        public int Type;
        public bool Online = true;
        public int SystemOrderSource;
        public bool Paused;
        public bool WarningMotorError;
        public bool WarningLostLocation;
        public bool WarningDigression;
        public bool WarningOperationError;
        public bool WarningInnerConnectionError;
        public bool WarningPgvError;
        public bool WarningNoPower;
        public bool WarningLowPower;
        public bool WarningRouteError;
        public bool WarningObstacle;
        public bool WarningPeripheralError;
        public bool WarningEmergency;
    }

    public class COrderInfo
    {
        public string OrderID;
        public int OrderType;
        public int OrderPriority;
        public string BookTemplateID;
        public int CarrierType;
        public string Reserved1;
        public string Reserved2;
        public string[] PosArr;
        public int PosArrLength;
        public DateTime CalledTime;
        public EOrderState OrderState;
    }
}

namespace Pms.InternalInterface.Controllers
{
    /// <summary>
    /// Every instance works on the one fleet of the host.
    /// </summary>
    public class CCarrierController
    {
        public delegate bool TransDataReceiveHandler(byte[] data, int len);

        /// <summary>
        /// The fleet, by vehicle ID; the host adds and replaces vehicles here.
        /// </summary>
        public static readonly ConcurrentDictionary<int, CCarrier> Carriers = new ConcurrentDictionary<int, CCarrier>();

        private static readonly List<TransDataReceiveHandler> receivers = new List<TransDataReceiveHandler>();

        public bool GetCarrier(int carrierId, out CCarrier carrier)
        {
            return Carriers.TryGetValue(carrierId, out carrier);
        }

        public void PauseCarrier(int carrierId, out bool success, out EFailCode failCode)
        {
            SetPaused(carrierId, true, out success, out failCode);
        }

        public void ResumeCarrier(int carrierId, out bool success, out EFailCode failCode)
        {
            SetPaused(carrierId, false, out success, out failCode);
        }

        private static void SetPaused(int carrierId, bool paused, out bool success, out EFailCode failCode)
        {
            success = Carriers.TryGetValue(carrierId, out var carrier);
            failCode = success ? EFailCode.None : EFailCode.NotFound;
            if (success)
            {
                carrier.Paused = paused;
            }
        }

        public bool RegisterTransparentDataReceive(TransDataReceiveHandler handler, out int listenerId, out EFailCode failCode)
        {
            lock (receivers)
            {
                receivers.Add(handler);
                listenerId = receivers.Count;
            }
            failCode = EFailCode.None;
            return true;
        }

        /// <summary>
        /// The host hands a vehicle's transparent data to every registered receiver.
        /// </summary>
        public static void ReceiveTransparentData(byte[] data)
        {
            TransDataReceiveHandler[] handlers;
            lock (receivers)
            {
                handlers = receivers.ToArray();
            }
            foreach (var handler in handlers)
            {
                handler(data, data.Length);
            }
        }
    }

    public class COrderDataController
    {
        public bool OrderAdd(COrderInfo order, ref string orderId, ref EFailCode failCode)
        {
            if (!PmsCoreDB.DBHost.Instance.OrderData.Add(order))
            {
                failCode = EFailCode.AlreadyExists;
                return false;
            }
            orderId = order.OrderID;
            failCode = EFailCode.None;
            return true;
        }

        public bool GetOrderList(string strWhere, string orderBy, out List<COrderInfo> orders, out EFailCode failCode)
        {
            orders = PmsCoreDB.DBHost.Instance.OrderData.Find(strWhere);
            failCode = EFailCode.None;
            return true;
        }
    }
}

namespace PmsCoreDB
{
    public class DBHost
    {
        public static DBHost Instance { get; } = new DBHost();

        public COrderData OrderData { get; } = new COrderData();
    }

    /// <summary>
    /// The host's orders; a task is the order of the same ID.
    /// </summary>
    public class COrderData
    {
        private readonly List<COrderInfo> orders = new List<COrderInfo>();

        public bool Add(COrderInfo order)
        {
            lock (orders)
            {
                if (orders.Any(o => o.OrderID == order.OrderID))
                {
                    return false;
                }
                orders.Add(order);
                return true;
            }
        }

        /// <summary>
        /// The orders as a table with a column for each field of COrderInfo and TaskID, filtered by a
        /// DataTable.Select expression.
        /// </summary>
        public DataSet GetList(string strWhere)
        {
            var fields = typeof(COrderInfo).GetFields();
            var table = new DataTable("OrderData");
            foreach (var field in fields)
            {
                table.Columns.Add(field.Name, field.FieldType == typeof(int) ? typeof(int) : typeof(string));
            }
            table.Columns.Add("TaskID", typeof(string));
            lock (orders)
            {
                foreach (var order in orders)
                {
                    var row = table.NewRow();
                    foreach (var field in fields)
                    {
                        object value = field.GetValue(order);
                        row[field.Name] = value is string[] array ? string.Join(",", array) : value ?? DBNull.Value;
                    }
                    row["TaskID"] = order.OrderID;
                    table.Rows.Add(row);
                }
            }
            var result = table.Clone();
            foreach (var row in table.Select(strWhere))
            {
                result.ImportRow(row);
            }
            var dataSet = new DataSet();
            dataSet.Tables.Add(result);
            return dataSet;
        }

        public List<COrderInfo> Find(string strWhere)
        {
            var ids = GetList(strWhere).Tables[0].AsEnumerable().Select(r => r.Field<string>("OrderID")).ToList();
            lock (orders)
            {
                return orders.Where(o => ids.Contains(o.OrderID)).ToList();
            }
        }
    }
}

namespace Pms.Common.SystemEnum
{
    public enum Task
    {
        单输送 = 1,
        单回收 = 2,
        输送回收 = 3,
        中转 = 4,
        回收 = 5,
    }
}
