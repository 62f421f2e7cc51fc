/*
 * Owns one serial port to a device that reports resistance readings and turns its incoming byte
 * stream into typed updates. The constructor opens the port with settings from AppSettingsHelper
 * and starts a background parse task. The port's receive handler only appends raw bytes to a
 * shared buffer under a lock. The parse task repeatedly cuts one Header-to-Endian frame out of
 * that buffer and dispatches on the frame's second byte. Setting frames fill DeviceStatus and,
 * once all six kinds have arrived, raise InitDataReceived; any other frame is parsed as a
 * measurement, stored in DeviceData and raised through DataReceived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

using sollazo.Helpers;
using sollazo.Models;
using sollazo.Models.Models;
using sollazo.Comms;

namespace sollazo.Comms
{
    public class Com
    {
        /// <summary>
        /// The running parse loop; the receive handler checks it to start parsing again once this
        /// task has ended.
        /// </summary>
        private Task _analyseTask;

        /// <summary>
        /// Raised on the background parse task, not on the thread that created Com, so handlers
        /// that touch UI must marshal the call themselves.
        /// </summary>
        public event Action<object, DataReceivedEventArgs> DataReceived;

        /// <summary>
        /// Carries the shared DeviceStatus instance, not a copy. Because the flag bits are never
        /// cleared, every setting frame that arrives after all six have been seen raises this
        /// again.
        /// </summary>
        public event Action<object, DeviceStatusModel> InitDataReceived;


        /// <summary>
        /// False both when no port object exists and when the port exists but is closed.
        /// </summary>
        public bool IsOpen {
            get {
                if (_port == null) return false;
                return _port.IsOpen;
            }
        }

        /// <summary>
        /// Last parsed measurement, replaced by the parse task; readers on other threads see
        /// whichever frame finished most recently.
        /// </summary>
        public DataModel DeviceData { get; set; }

        private SerialPort _port { get; set; }

        /// <summary>
        /// Bytes received but not yet framed; the port handler and GetAResponse both lock on this
        /// list itself.
        /// </summary>
        private List<byte> ReceivedBytes { get; set; }

        private DeviceStatusModel DeviceStatus { get; set; }

        /// <summary>
        /// Bit set recording which setting frames have arrived: 1 ResistanceMax, 2 ResistanceMin, 4
        /// PercentageMax, 8 PercentageMin, 16 Norminal, 32 Status; 63 means all of them.
        /// </summary>
        private int _receivedInitData = 0;

        public Com()
        {
            DeviceStatus = new DeviceStatusModel();

            ReceivedBytes = new List<byte>();
            string com = AppSettingsHelper.Com("");
            int baudRate = AppSettingsHelper.GetBaudRate();
            Parity parity = AppSettingsHelper.GetParity();
            int dataBits = AppSettingsHelper.GetDataBits();
            StopBits stopBits = AppSettingsHelper.GetStopBits();
            _port = new SerialPort(com, baudRate, parity, dataBits, stopBits);
            // The handler is attached before Open, so bytes arriving right after opening already
            // reach the buffer. If Open throws, the constructor fails before any parse task is
            // started.
            _port.DataReceived += SerialPort_DataReceived;
            _port.Open();

            Analyse();

        }

        

        /// <summary>
        /// Writes the whole packet in one call, typically one built by Command; throws
        /// CustomException when there is no port or it is closed.
        /// </summary>
        public void Send(List<byte> bytes)
        {

            if (!IsOpen) throw new CustomException("串口未打开");

            _port.Write(bytes.ToArray(), 0, bytes.Count);


        }


        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {

                // Snapshot of what the driver holds now; bytes that arrive during the read are
                // picked up by the next event.
                int n = _port.BytesToRead;


                byte[] buf = new byte[n]; 

                
                // Read may return fewer bytes than BytesToRead reported, so the array is cut to
                // what was read.
                Array.Resize(ref buf, _port.Read(buf, 0, n));//读取缓冲数据



                // Locked because GetAResponse removes bytes from the same list on the parse task.
                lock (ReceivedBytes)
                {
                    ReceivedBytes.AddRange(buf);
                }




                // Hex dump for the console; for example, bytes AB 01 print as "Received: AB 01".
                var data = buf.Aggregate("Received:", (current, item) => current + " " + item.ToString("X2"));

                Console.WriteLine(data);


                // The constructor starts the loop inside Analyse, which never exits, so this only
                // starts a new one if that task has ended (faulted or been cancelled).
                if (_analyseTask != null && _analyseTask.IsCompleted)
                {
                    Analyse();
                }
                   

            }
            catch (Exception ex)
            {

                Log4NetHelper.Error("Com.SerialPort_DataReceived", ex);
            }

        }


        /// <summary>
        /// Starts an endless background loop that pulls one frame at a time and updates
        /// DeviceStatus or DeviceData. Any exception from a bad frame is logged and the loop keeps
        /// running.
        /// </summary>
        private void Analyse()
        {

            // The loop has no exit condition, so once started the task keeps a pool thread busy
            // for the life of the process.
            _analyseTask = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        var data = GetAResponse();
                        // An empty array means no complete frame is available yet; the 50 ms sleep
                        // keeps the loop from spinning on an empty buffer.
                        if (!data.Any())
                        {
                            Thread.Sleep(50);
                            continue;
                        }


                        // Setting and status frames carry their command code here. Measurement
                        // frames carry a value byte in this position instead (a digit 0 to 9, '.',
                        // '-', space or the overflow byte), and none of these equals a code, so
                        // they fall to default.
                        switch (data[1])
                        {
                            // Example: AB EA 01 02 2E 05 00 00 A1 AF yields ResistanceMax "12.500"
                            // with unit byte A1 and sets bit 1.
                            case Constant.ResistanceMax:
                                string resistance1;
                                byte rtype1;
                                Command.AnalyseUnitPackage(data, out resistance1, out rtype1);
                                DeviceStatus.ResistanceMax = resistance1;
                                DeviceStatus.ResistanceMaxUnit = rtype1;
                                _receivedInitData |= 1;
                                InitDataReceivedComplete();
                                break;
                            case Constant.ResistanceMin:
                                string resistance2;
                                byte rtype2;
                                Command.AnalyseUnitPackage(data, out resistance2, out rtype2);
                                DeviceStatus.ResistanceMin = resistance2;
                                DeviceStatus.ResistanceMinUnit = rtype2;
                                _receivedInitData |= 2;
                                InitDataReceivedComplete();
                                break;
                            case Constant.PercentageMax:
                                string percentageMax;
                                // Percentage frames carry no unit byte, so AnalyseValue reads
                                // every byte between the code and Endian as the value.
                                Command.AnalyseValue(data, out percentageMax);
                                DeviceStatus.PercentageMax = percentageMax;
                                _receivedInitData |= 4;
                                InitDataReceivedComplete();
                                break;
                            case Constant.PercentageMin:

                                string percentageMin;
                                Command.AnalyseValue(data, out percentageMin);
                                DeviceStatus.PercentageMin = percentageMin;
                                _receivedInitData |= 8;
                                InitDataReceivedComplete();


                                break;
                            case Constant.Norminal:

                                string norminal;
                                byte unit3;
                                Command.AnalyseUnitPackage(data, out norminal, out unit3);
                                DeviceStatus.Norminal = norminal;
                                DeviceStatus.NorminalUnit = unit3;
                                _receivedInitData |= 16;
                                InitDataReceivedComplete();

                                break;
                            case Constant.Status:

                                // The seven switch bytes are copied into the existing DeviceStatus
                                // rather than replacing it, so the object handed to
                                // InitDataReceived stays the same instance.
                                var status = Command.AnalyseStatus(data);

                                DeviceStatus.Clear = status.Clear;
                                DeviceStatus.Fenxuan = status.Fenxuan;
                                DeviceStatus.XunXiang = status.XunXiang;
                                DeviceStatus.Display = status.Display;
                                DeviceStatus.Speed = status.Speed;
                                DeviceStatus.Way = status.Way;
                                DeviceStatus.Trigger = status.Trigger;
                                _receivedInitData |= 32;
                                InitDataReceivedComplete();

                                break;
                            default:

                                // AnalyseData throws CustomException for anything that is not a
                                // well-formed 11-byte frame; the catch below logs it and that
                                // frame is dropped.
                                var dataModel = Command.AnalyseData(data);

                                DeviceData = dataModel;

                                DataReceived?.Invoke(this, new DataReceivedEventArgs()
                                {
                                    Data = dataModel
                                });
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging and continuing means a malformed frame costs only itself; the
                        // loop goes on with the next one.
                        Log4NetHelper.Error("Com.Analyse", ex);
                    }
                }



            });
        }

        /// <summary>
        /// Returns the next frame, from the first Header byte through the first Endian after it,
        /// and removes it from the buffer. Example: buffer 00 AB 01 AF AB returns AB 01 AF and
        /// leaves AB waiting for its tail.
        /// </summary>
        private byte[] GetAResponse()
        {
            List<byte> bytes = new List<byte>();

            lock (ReceivedBytes)
            {
                //找包头
                while (true)
                {
                    if (!ReceivedBytes.Any()) return bytes.ToArray();


                    var pre = ReceivedBytes[0];

                    if (pre == Constant.Header) break;

                    // Bytes before a Header cannot start a frame, so they are discarded one at a
                    // time.
                    ReceivedBytes.RemoveAt(0);
                }

                var i = ReceivedBytes.IndexOf(Constant.Endian);
                // No terminator yet: the partial frame stays buffered, starting at its Header, for
                // a later call.
                if (i == -1) return bytes.ToArray();


                bytes.AddRange(ReceivedBytes.Take(i + 1));

                ReceivedBytes.RemoveRange(0, i + 1);
            }

            return bytes.ToArray();

        }


        private void InitDataReceivedComplete()
        {
            // Called after every setting frame; it does nothing until the mask reaches 63.
            if (_receivedInitData != (1 | 2 | 4 | 8 | 16 | 32)) return;

            InitDataReceived?.Invoke(this, DeviceStatus);

          
        }

    }


    public class DataReceivedEventArgs
    {

        public DataModel Data { get; set; }
    }
}
