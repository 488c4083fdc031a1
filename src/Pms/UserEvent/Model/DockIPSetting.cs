namespace Pms.UserEvent.Model
{
   /// <summary>
   /// Controller connection settings; the address defaults to the loopback address, while rack,
   /// slot and port default to 0.
   /// </summary>
   public class DockIPSetting
    {
        private int port;

        private int _PLCRack;

        private int _Slot;

        private string _PLCIPAddress="127.0.0.1";

        public int Port
        {
            get { return port; }
            set { port = value; }
        }

        
    
        public string PLCIPAddress
        {
            get
            {
                return _PLCIPAddress;
            }

            set
            {
                _PLCIPAddress = value;
            }
        }

        public int PLCRack
        {
            get
            {
                return _PLCRack;
            }

            set
            {
                _PLCRack = value;
            }
        }

        public int Slot
        {
            get
            {
                return _Slot;
            }

            set
            {
                _Slot = value;
            }
        }
    }
}
