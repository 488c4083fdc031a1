/*
 * XML-serializable settings record whose six properties map to elements of the same names under a
 * CallCarToDB root; the text and number values are kept as read.
 */
using System;
using System.Xml.Serialization;

namespace Pms.UserEvent.Model
{
    [Serializable]
    [XmlRoot("CallCarToDB")]
    public class CallCarToDB
    {
        [XmlElement("CallName")]
        public String CallName { get; set; }
        [XmlElement("CallPlcDB")]
        public String CallPlcDB { get; set; }
        [XmlElement("GetFetalToolDB")]
        public String GetFetalToolDB { get; set; }
        [XmlElement("writeAddress")]
        public int writeAddress { get; set; }
        [XmlElement("type")]
        public int type { get; set; }

        [XmlElement("IsReadData")]
        public int IsReadData { get; set; }

    }
}
