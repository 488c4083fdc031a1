/*
 * Turns the carriers behind a set of keys into one combined type code. CarTypeConverterSendCar
 * maps one carrier Type to a single flag value, and SendCarType looks up each key's carrier
 * through CCarrierController and adds those values up.
 */
using Pms.InternalInterface.Controllers;
using Pms.InternalInterface.Models;
using System;
using System.Collections.Generic;


namespace Pms.UserEvent.Model
{
    /// <summary>
    /// 判定调配的数据库是否需要AGV小车，清机台，废料机通过
    /// </summary>
    public class JudgeSendCarType
    {
        /// <summary>
        /// 类型装换
        /// 2进制1，代表jiyi类型，2，代表平板，4代表空清机台，8代表满清机台，16代表废料
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public static int CarTypeConverterSendCar(int Type)
        {
            //record和平板一样的类型
            int carType = -1;
            // The switch works on Type + 1, so Type 0 yields 1, 1 yields 2, 2 yields 4, 3 yields 8
            // and 4 yields 16; any other Type leaves -1.
            switch (Type + 1)
            {
                case 1://酶标板1
                    carType = 1;
                    break;
                case 2://清机台homogenizer
                    carType = 2;
                    break;
                case 3://清机台空
                    carType = 4;
                    break;
                case 4://清机台满
                    carType = 8;
                    break;
                case 5://废料
                    carType = 16;
                    break;
            }
            return carType;
        }


        /// <summary>
        /// 物料发送类型
        /// </summary>
        /// <param name="dicAGVtoMeaterials"></param>
        /// <returns></returns>
        public static int SendCarType(Dictionary<int, string> dicAGVtoMeaterials)
        {
            // An empty map returns 0 without creating a controller.
            if (dicAGVtoMeaterials.Count > 0)
            {
                int carTypes = 0;
                foreach (var item in dicAGVtoMeaterials)
                {
                    CCarrierController carrierController = new CCarrierController();
                    CCarrier carrier;
                    carrierController.GetCarrier(item.Key, out carrier);
                    // The values are added, not OR-ed. Distinct types add up like flags: Types 0
                    // and 2 give 1 + 4 = 5. Two carriers of Type 0 also give 2, and an unmapped
                    // Type subtracts 1.
                    carTypes = carTypes + CarTypeConverterSendCar(carrier.Type);
                }
                return carTypes;
            }
            else
                return 0;
        }
    }
}
