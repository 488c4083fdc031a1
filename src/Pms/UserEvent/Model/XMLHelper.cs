/*
 * Makes sure an XML file exists. A missing file gets a declaration and an empty root element, so
 * strNode "Config" yields <?xml version="1.0"?><Config></Config>, while an existing file is left
 * as it is.
 */
using System.IO;

namespace Pms.UserEvent.Model
{
    public class XMLHelper
    {
        /// <summary>
        /// 根据路径创建或加载文件
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="strNode">加载后根据节点创建XML文档，细节请参考XML结构</param>
        public static void CreateOrLoadXml(string strPath, string strNode)
        {
            if (string.IsNullOrWhiteSpace(strPath)) return;

            if (!File.Exists(strPath))
            {
                File.AppendAllText(strPath, "<?xml version=\"1.0\"?>");
                File.AppendAllText(strPath, string.Format("<{0}></{0}>", strNode));
            }
        }
    }
}
