using Pms.InternalInterface.Controllers;
using System.Data;
using System.Linq;


namespace Pms.UserEvent.Model
{
    public class FunMaterials
    {
        /// <summary>
        /// Callers must treat an empty result as "nothing to send".
        /// </summary>
        public static string funMaterials()
        {
            string callMaterial = "";
            // Builds a map from material to station status for stations whose Materials is not
            // "0"; stations that share a material count as full if any of them is full.
            var dicStationStatus = StationInformationDAL.GetList("").Tables[0].AsEnumerable().
                //有物料的站点
                Where(s => s.Field<string>("Materials") != Global.NoMaterials).
                Select(s => new
                {
                    materials = s.Field<string>("Materials"),
                    status = s.Field<int>("Status")
                }).GroupBy(x => x.materials, x => x.status).ToDictionary(g => g.Key, g => g.Contains(Global.StationFill) ? Global.StationFill : g.First());
            //有缓存物料并且没有任务状态
            foreach (var material in Global.dicDBtoCallMaterialts.Values)
            {
                //站点是否存在配置的物料中
                if (dicStationStatus.ContainsKey(material.Materialts))
                {
                    //满的
                    if (dicStationStatus[material.Materialts] == Global.StationFill)
                    {
                        // Only the first full station with a pending call is returned, and its
                        // IsTask flag is cleared so the next call moves on to another one.
                        if (material.IsTask == true)
                        {
                            callMaterial = material.Materialts;
                            material.IsTask = false;
                            break;
                        }
                    }
                }
            }
            // Returns an empty string when no full station has a pending call.
            return callMaterial;
        }
        
    }
}
