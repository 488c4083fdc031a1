// Stand-in for the HslCommunication S7 client and the Siemens PLC behind it. The PLC is plain byte memory held
// per IP address and shared by every client of that address; an address is an area and a byte offset (DB1.0 is
// byte 0 of DB1, M10 is byte 10 of M). Only a loopback address can be reached.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace HslCommunication
{
    public class OperateResult
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; } = "";
    }

    public class OperateResult<T> : OperateResult
    {
        public T Content { get; set; }
    }
}

namespace HslCommunication.Profinet.Siemens
{
    public enum SiemensPLCS
    {
        S1500,
    }

    public class SiemensS7Net
    {
        /// <summary>
        /// Byte memory of every PLC, keyed by "ip|area|offset".
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> memory = new ConcurrentDictionary<string, byte>();

        private readonly string ipAddress;

        public SiemensS7Net(SiemensPLCS plc, string ipAddress)
        {
            this.ipAddress = ipAddress;
        }

        public int ConnectTimeOut { get; set; }

        public byte Rack { get; set; }

        public byte Slot { get; set; }

        public OperateResult ConnectServer()
        {
            return Check(null, out _);
        }

        public OperateResult<byte> ReadByte(string address)
        {
            var result = new OperateResult<byte>();
            var check = Check(address, out string key);
            result.IsSuccess = check.IsSuccess;
            result.Message = check.Message;
            if (check.IsSuccess)
            {
                result.Content = memory.GetValueOrDefault(key);
            }
            return result;
        }

        public OperateResult Write(string address, byte value)
        {
            var check = Check(address, out string key);
            if (check.IsSuccess)
            {
                memory[key] = value;
            }
            return check;
        }

        /// <summary>
        /// Checks that the PLC can be reached and, for an address, gives its memory key.
        /// </summary>
        private OperateResult Check(string address, out string key)
        {
            key = null;
            if (!IPAddress.TryParse(ipAddress, out var ip) || !IPAddress.IsLoopback(ip))
            {
                return new OperateResult { Message = $"Connect to {ipAddress} failed: no PLC answers there." };
            }
            if (address == null)
            {
                return new OperateResult { IsSuccess = true };
            }
            var match = Regex.Match(address, @"^(DB\d+)\.(\d+)$|^([A-Z]+)(\d+)$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return new OperateResult { Message = $"Address '{address}' is not an S7 byte address." };
            }
            string area = (match.Groups[1].Success ? match.Groups[1].Value : match.Groups[3].Value).ToUpperInvariant();
            int offset = int.Parse(match.Groups[1].Success ? match.Groups[2].Value : match.Groups[4].Value);
            key = $"{ipAddress}|{area}|{offset}";
            return new OperateResult { IsSuccess = true };
        }
    }
}
