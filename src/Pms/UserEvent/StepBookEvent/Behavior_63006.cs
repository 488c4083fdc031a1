/*
 * Step 63006 clears the B-side registers when it starts. At its end, it queues follow-up orders
 * for the carrier based on the material recorded for it. That material comes from
 * Global.dicAGVtoFetalID and is compared with the call entries in Global.dicDBtoCallMaterialts,
 * and orders go through AddOrderData.AddTask. The step writes 3 to BWriteInformation and reports
 * success whatever was queued.
 */
using Pms.EventLibrary.TaskEvent;
using Pms.EventLibrary.TaskEventArgs;
using Pms.InternalInterface.Controllers;
using Pms.Common.SystemEnum;
using Pms.InternalInterface.Models;
using Pms.UserEvent.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Pms.UserEvent.StepBookEvent
{
    public class Behavior_63006 : BaseStepBookEvent
    {
        public Behavior_63006() : base(63006)
        {

        }
        protected override void StepBookCreate(object sender, P_StepBookCreateEventArgs e)
        {

        }

        protected override void StepBookStarted(object sender, P_StepBookExecuteEventArgs e)
        {
            // Zeroes the B_C presence flag and both AGV number registers that 63004 and 63005
            // wrote.
            Global.SiemensS7Net.Write(Global.B_CIsThereAGVToDB, (byte)0);
            Global.SiemensS7Net.Write(Global.B_AGVIDDB, (byte)0);
            Global.SiemensS7Net.Write(Global.B_CAGVIDToDB, (byte)0);
        }
        protected override void StepBookExecuting(object sender, P_StepBookExecuteEventArgs e)
        {


        }

        protected override void StepBookEnd(object sender, P_StepBookExecuteEventArgs e)
        {
            var AGV = e.TaskBook.Carrier;
            // Maps each material that is not "0" to its station status; a material repeated across
            // stations counts as full if any of its stations is full.
            var materials = StationInformationDAL.GetList("").Tables[0].AsEnumerable().Where(dr => dr.Field<string>("Materials") != Global.NoMaterials)
                .Select(dr => new
                {
                    materials = dr.Field<string>("Materials"),
                    status = dr.Field<int>("Status")
                }).GroupBy(x => x.materials, x => x.status).ToDictionary(g => g.Key, g => g.Contains(Global.StationFill) ? Global.StationFill : g.First());
            CCarrierController cCarrierController = new CCarrierController();
            // Dictionary keys are unique, so at most one entry matches the AGV, and the breaks
            // below only cut the scan short.
            foreach (var item in Global.dicAGVtoFetalID)
            {
                if (item.Key == AGV)
                {
                    // li holds the call entries asking for the material this AGV carries; a
                    // non-empty list sends the AGV on a 中转 order instead.
                    List<IsCallMaterialts> li = Global.dicDBtoCallMaterialts.Values.Where(s => s.Materialts == item.Value).ToList();
                    if (li?.Count <= 0)
                    {
                        // With no matching call, the first called material whose stations count as
                        // full gets a Task.输送回收 order at priority 5.
                        bool flag = false;
                        foreach (var model in Global.dicDBtoCallMaterialts.Values)
                        {
                            if (materials.ContainsKey(model.Materialts))
                            {
                                if (materials[model.Materialts] == Global.StationFill)
                                {
                                    CCarrier cCarrier;
                                    cCarrierController.GetCarrier(AGV, out cCarrier);
                                    // GetCarrier fills cCarrier through its out parameter, and its
                                    // Type is converted to the car type passed to AddTask.
                                    int carType = JudgeSendCarType.CarTypeConverterSendCar(cCarrier.Type);
                                    AddOrderData.AddTask(false, "", (int)Task.输送回收, model.Materialts, carType, 5);
                                    // The call entry served by this order has IsTask cleared.
                                    model.IsTask = false;
                                    flag = true;
                                    break;
                                }
                            }
                        }
                        // When no called material has a full station, Task.单回收 is queued at
                        // priority 5 and Task.回收 at priority 2, both with no material.
                        if (!flag)
                        {
                            CCarrier cCarrier;
                            cCarrierController.GetCarrier(AGV, out cCarrier);
                            int carType = JudgeSendCarType.CarTypeConverterSendCar(cCarrier.Type);
                            AddOrderData.AddTask(false, "", (int)Task.单回收, "", carType, 5);
                            AddOrderData.AddTask(false, "", (int)Task.回收, "", carType, 2);
                            break;
                        }
                    }
                    else
                    {
                        CCarrier cCarrier;
                        cCarrierController.GetCarrier(AGV, out cCarrier);
                        int carType = JudgeSendCarType.CarTypeConverterSendCar(cCarrier.Type);
                        // The id is DateTime.Now.ToString(), whose format follows the current
                        // culture, so it is not the digit-only id AddTask makes for an empty
                        // taskid.
                        AddOrderData.AddTask(false, DateTime.Now.ToString(), (int)Task.中转, "", carType, 5);
                    }
                }
            }
            // Reached on every path, even when no order was queued or AddTask submitted nothing.
            Global.SiemensS7Net.Write(Global.BWriteInformation, (byte)3);
            e.IsSuccessed = true;
        }
    }
}
