/*
 * Loads the shared listAGVAboveFetalTools list from the XML file at
 * Global.AGVAboveFetalToolSettingPath. InitAGVAboveFetalToolSetting first has XMLHelper create the
 * file with an ArrayOfAGVAboveFetalTool root when it is absent; both of its branches then call
 * ReadXML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Pms.UserEvent.Model
{
   public class AGVAboveFetalToolSetting
   {
        /// <summary>
        /// Replaced as a whole by each successful ReadXML; a failed read leaves the previous list
        /// in place.
        /// </summary>
        public static 	List<AGVAboveFetalTool> listAGVAboveFetalTools = new List<AGVAboveFetalTool>() ;
        public static void InitAGVAboveFetalToolSetting()
        {
            if (!System.IO.File.Exists(Global.AGVAboveFetalToolSettingPath))
            {
              
                XMLHelper.CreateOrLoadXml(Global.AGVAboveFetalToolSettingPath, "ArrayOfAGVAboveFetalTool");
                ReadXML();
            }
            else
            {
                ReadXML();
            }
        }

        public static void ReadXML()
        {
            // The serializer is built from the list's runtime type, whose default XML root is the
            // ArrayOfAGVAboveFetalTool element that Init writes.
            XmlSerializer serializer = new XmlSerializer(listAGVAboveFetalTools.GetType());
            try
            {
                using (System.IO.TextReader reader = new System.IO.StreamReader(Global.AGVAboveFetalToolSettingPath))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    listAGVAboveFetalTools = (List<AGVAboveFetalTool>)serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                // Errors are only printed, so a bad file leaves the list unchanged and no error
                // reaches the caller.
                Console.WriteLine(ex.Message);
            }

        }
    }
}
