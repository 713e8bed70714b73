/*
 * Drives one or more CyUSB devices that each carry four DAC outputs and four trigger outputs. A
 * voltage is scaled to a 15-bit count, packed into a 4-byte command and written to the device's
 * interrupt OUT endpoint. Trigger states are packed as bit flags into a 2-byte command and sent
 * the same way. Overloads that take DeviceNumber address the list built by the multi-device
 * constructor. Overloads without it address the single device chosen by the parameterless
 * constructor. All commands are assembled in the shared _DacCmd buffer, so calls should not
 * overlap.
 */
using System;
using System.Collections.Generic;


using CyUSB;



namespace BrilaNor.LCdriver
{
    public class LCdriver
    {
        /// <summary>
        /// Together with the count limit this sets the linear scale, so 0 to 8.8 V maps onto 0 to
        /// 32767 counts.
        /// </summary>
        const double __MaxVoltage=8.8;
        const UInt16 __MaxDACCount= 32767;
        /// <summary>
        /// Indexed by DeviceNumber in the same order USBDeviceList reported the devices; only the
        /// multi-device constructor fills it.
        /// </summary>
        List<CyUSBDevice> _DevList;
        int _NumberOfDevicesConnected;
        
        /// <summary>
        /// Target of the overloads without DeviceNumber; only the parameterless constructor assigns
        /// it.
        /// </summary>
        CyUSBDevice _Dev;
        UInt16[] _DacCount;
        /// <summary>
        /// Scratch buffer for the command being built; each public setter replaces it, because DAC
        /// and trigger commands differ in length.
        /// </summary>
        byte[] _DacCmd;
        /// <summary>
        /// Hold the last trigger states sent, whichever device received them, since one set of
        /// flags is shared by all devices.
        /// </summary>
        bool _Trig1, _Trig2, _Trig3, _Trig4;

        public double MaxVoltage { get { return __MaxVoltage; } }
        public UInt16  MaxDacCount { get { return __MaxDACCount; } }
        public bool TrigOut1 { get { return _Trig1; } }
        public bool TrigOut2 { get { return _Trig2; } }
        public bool TrigOut3 { get { return _Trig3; } }
        public bool TrigOut4 { get { return _Trig4; } }
        public int NumberOfDevicesConnected { get { return _NumberOfDevicesConnected; } }

        /// <summary>
        /// Registers every detected device, then drives all four DACs of each to 0 V and clears its
        /// triggers. It throws if none is found; the count is stored before that check.
        /// </summary>
        public LCdriver(bool multipleDevice)
        {
            this._DacCount = new UInt16[4];
            this._DacCmd = new byte[4];
           
            USBDeviceList targetDevice = new USBDeviceList(CyConst.DEVICES_CYUSB);
            _DevList = new List<CyUSBDevice>();
            _NumberOfDevicesConnected = targetDevice.Count;
            if (targetDevice.Count > 0)
            {
                for (int i = 0; i < targetDevice.Count; i++)
                {
                    _DevList.Add((CyUSBDevice)targetDevice[i]);
                    this.SetDACVoltage(0.0, 0,i);
                    this.SetDACVoltage(0.0, 1,i);
                    this.SetDACVoltage(0.0, 2,i);
                    this.SetDACVoltage(0.0, 3,i);
                    this.SetTriggers(false, false, false, false,i);
                }
            }
            else { throw new Exception("Device not connected"); }
        }

        // With this constructor we must only call the default single device and default constructor
        public LCdriver() {
            this._DacCount = new UInt16[4];
            this._DacCmd = new byte[4];

            USBDeviceList targetDevice = new USBDeviceList(CyConst.DEVICES_CYUSB);
            _NumberOfDevicesConnected = targetDevice.Count;
            if (targetDevice.Count > 0)
            {
                // Only the first enumerated device is used, even when several are attached.
                _Dev =(CyUSBDevice)targetDevice[0];
                this.SetDACVoltage(0.0, 0);
                this.SetDACVoltage(0.0, 1);
                this.SetDACVoltage(0.0, 2);
                this.SetDACVoltage(0.0, 3);
                this.SetTriggers(false, false, false, false);
            }
            else { throw new Exception("Device not connected"); }
        }

        // here we may use the multiple connected device program
        #region Public methods responsible for the USB pipe communication

        public string GetSerialNumber(int DeviceNumber)
        {
            return _DevList[DeviceNumber].SerialNumber;
        }


        public bool GetTrigOut1() { return TrigOut1; }
        public bool GetTrigOut2() { return TrigOut2; }
        public bool GetTrigOut3() { return TrigOut3; }
        public bool GetTrigOut4() { return TrigOut4; }
        public double GetMaxVoltage() { return MaxVoltage; }
        public int GetMaxDacCount() { return MaxDacCount; }
        public int GetNumberOfDevicesConnected() { return NumberOfDevicesConnected; }

        /// <summary>
        /// Copies the command into a fresh buffer so the ref parameters of XferData act on that
        /// copy rather than on _DacCmd. It returns the transfer's success flag.
        /// </summary>
        private bool SendCmd(Byte[] Cmd, int DeviceNumber)
        {
            int dataLen = Cmd.Length;
            byte[] buf = new byte[dataLen];
            for (int i = 0; i < dataLen; i++) { buf[i] = Cmd[i]; }
            return _DevList[DeviceNumber].InterruptOutEndPt.XferData(ref buf, ref dataLen);
        }

        private bool SendCmd(Byte[] Cmd)
        {
            int data_len = Cmd.Length;
            byte[] buf = new byte[data_len];
            for (int i = 0; i < data_len; i++) { buf[i] = Cmd[i]; }
            return _Dev.InterruptOutEndPt.XferData(ref buf, ref data_len);
        }


        #endregion


        // here we may use the multiple connected device program

        #region Private methods responsible for the DAC conversion
        private void VoltageToDacCount(double V, Byte DACno)
        {
            // Example: V = 4.4 gives 32767 / 8.8 * 4.4 = 16383.5, and Math.Round (to even) gives
            // 16384.
            UInt16 Counts = (UInt16)(Math.Round(__MaxDACCount / __MaxVoltage * V));
            CountToDacBuffer(Counts, DACno);
            _DacCount[DACno] = Counts;
        }

        private void CountToDacBuffer(UInt16 Count, Byte DACno)
        {
            // Byte 0 is cleared here, so callers must set the command byte after this runs.
            _DacCmd[0] = 0;
            _DacCmd[1] = DACno;
            _DacCmd[3] = (byte)(Count / 256);
            // Low byte goes to index 2 and high byte to index 3; for 16384 that is [2]=0 and
            // [3]=64.
            _DacCmd[2] = (byte)(Count - (_DacCmd[3] * 256));	// Set up all the bytes to send to the Cypress USB device.
        }
        #endregion

        // here we may use the multiple connected device program
        #region Public methods responsible for the Device use
        public bool SetDACVoltage(double V, Byte DACno)	// Method to set DAC Voltage in aid of the pin number
        {
            // A fresh 4-byte array is needed because a previous SetTriggers call may have left a
            // 2-byte one, which would make indexes 2 and 3 out of range.
            _DacCmd = new byte[4];
            VoltageToDacCount(V, DACno);                    // Calculate output voltage.
            // This must follow VoltageToDacCount, which zeroes byte 0.
            _DacCmd[0] = 0xFF;                              // Command type of CY class.
            return SendCmd(_DacCmd);                        // Send it to the dongle board
        }

        public bool SetDACVoltage(double V, Byte DACno,int DeviceNumber)	// Method to set DAC Voltage in aid of the pin number
        {
            _DacCmd = new byte[4];
            VoltageToDacCount(V, DACno);                    // Calculate output voltage.
            _DacCmd[0] = 0xFF;                              // Command type of CY class.
            return SendCmd(_DacCmd, DeviceNumber);          // Send it to the dongle board
        }

        /// <summary>
        /// Bit 0 to bit 3 of byte 1 carry outputs 1 to 4; for example, outputs 1 and 3 on give
        /// 0x05.
        /// </summary>
        public bool SetTriggers(bool Out1External, bool Out2External, bool Out3External, bool Out4External,int DeviceNumber)
        {
            _Trig1 = Out1External;
            _Trig2 = Out2External;
            _Trig3 = Out3External;
            _Trig4 = Out4External;
            _DacCmd = new byte[2];
            _DacCmd[0] = 0xFE;
            _DacCmd[1] = 0x00;
            if (_Trig1) { _DacCmd[1] |= 0x01; }
            if (_Trig2) { _DacCmd[1] |= 0x02; }
            if (_Trig3) { _DacCmd[1] |= 0x04; }
            if (_Trig4) { _DacCmd[1] |= 0x08; }

            return SendCmd(_DacCmd, DeviceNumber);
        }

        /// <summary>
        /// Builds the same 2-byte trigger command as the indexed overload but sends it through
        /// _Dev.
        /// </summary>
        public bool SetTriggers(bool Out1External, bool Out2External, bool Out3External, bool Out4External)
        {
            _Trig1 = Out1External;
            _Trig2 = Out2External;
            _Trig3 = Out3External;
            _Trig4 = Out4External;
            _DacCmd = new byte[2];
            _DacCmd[0] = 0xFE;
            _DacCmd[1] = 0x00;
            if (_Trig1) { _DacCmd[1] |= 0x01; }
            if (_Trig2) { _DacCmd[1] |= 0x02; }
            if (_Trig3) { _DacCmd[1] |= 0x04; }
            if (_Trig4) { _DacCmd[1] |= 0x08; }

            return SendCmd(_DacCmd);
        }

        #endregion
    }
}
