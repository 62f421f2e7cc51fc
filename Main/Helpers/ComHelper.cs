/*
 * Keeps one shared device connection and re-raises its events as static events, so windows can
 * subscribe without holding the connection. The Com property creates a new Com whenever none
 * exists or the current one is not open, and hooks its two events to relay handlers. Send logs the
 * bytes as hex and then sends through that property, so the first Send is what creates the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using sollazo.Comms;
using sollazo.Models.Models;

namespace Main.Helpers
{
    public class ComHelper
    {
        private ComHelper()
        {
        }

        private static Com Com
        {
            get
            {
                // A closed instance is replaced rather than reopened, and static subscribers keep
                // receiving because the new instance is hooked to the same relay handlers.
                if (_com == null || !_com.IsOpen)
                {
                    _com = new Com();
                    _com.DataReceived += _com_DataReceived;
                    _com.InitDataReceived += _com_InitDataReceived;

                }
                return _com;
            }
        }

        private static void _com_InitDataReceived(object sender, DeviceStatusModel e)
        {
            InitDataReceived?.Invoke(sender, e);
        }

        private static void _com_DataReceived(object sender, DataReceivedEventArgs e)
        {
            DataReceived?.Invoke(e);
        }

        private static Com _com;

        public static event Action<DataReceivedEventArgs> DataReceived;
        public static event Action<object, DeviceStatusModel> InitDataReceived;

        /// <summary>
        /// Reads _com directly, so this is null before the first Send has created the port.
        /// </summary>
        public static DataModel Data => _com?.DeviceData;

        public static void Send(List<byte> bs)
        {
            // Each byte becomes a space plus two uppercase hex digits, e.g. {0x0A, 0xFF} gives "
            // 0A FF".
            string str = bs.Aggregate("", (current, item) => current + (" " + item.ToString("X2")));
            Console.WriteLine("Send Data:" + str);
            Com?.Send(bs);
        }
    }
}
