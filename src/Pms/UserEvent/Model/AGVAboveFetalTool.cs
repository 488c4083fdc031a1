/*
 * Plain record holding an AGVID number and its Meaterials text, both starting empty.
 */
namespace Pms.UserEvent.Model
{
    public class AGVAboveFetalTool
    {
        public int AGVID = 0;
        public string Meaterials = "";
    }
}
