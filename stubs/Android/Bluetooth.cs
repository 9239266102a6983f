// Stand-in for Android (not the real Mono.Android): Android.Bluetooth with one bonded printer; what is written to it goes to bluetooth-printer.txt in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Android.StandIn;

namespace Android.Bluetooth
{
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        internal const string PrinterAddress = "00:12:6F:00:00:01";
        internal const string PrinterName = "BT Printer";

        BluetoothAdapter() { }

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>
        /// Every call returns one fixed printer in a new list, whatever is paired. Android instead
        /// lists the device's real bonded devices.
        /// </summary>
        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice> { new BluetoothDevice(PrinterAddress, PrinterName) };

        public BluetoothDevice GetRemoteDevice(string address)
        {
            if (address == null || !Regex.IsMatch(address, "^([0-9A-F]{2}:){5}[0-9A-F]{2}$"))
                throw new ArgumentException("java.lang.IllegalArgumentException: " + address + " is not a valid Bluetooth address");
            return new BluetoothDevice(address, address == PrinterAddress ? PrinterName : null);
        }
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string address, string name) { Address = address; Name = name; }

        public string Address { get; }

        public string Name { get; }

        /// <summary>
        /// This stub ignores the UUID, whereas Android uses it to find the service to connect to.
        /// </summary>
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);
    }

    public sealed class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice device;
        readonly PrinterStream output;

        internal BluetoothSocket(BluetoothDevice device)
        {
            this.device = device;
            output = new PrinterStream(this);
        }

        internal bool connected, closed;

        public void Connect()
        {
            if (closed) throw new IOException("socket closed");
            if (device.Address != BluetoothAdapter.PrinterAddress)
                throw new IOException("read failed, socket might closed or timeout, read ret: -1");
            connected = true;
        }

        public void Close() { closed = true; connected = false; }

        public Stream InputStream => new MemoryStream(new byte[0], false);

        public Stream OutputStream => output;

        sealed class PrinterStream : Stream
        {
            readonly BluetoothSocket socket;
            public PrinterStream(BluetoothSocket socket) { this.socket = socket; }

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (!socket.connected) throw new IOException("socket closed");
                var bytes = new byte[count];
                Array.Copy(buffer, offset, bytes, 0, count);
                Device.Print("bluetooth-printer.txt", bytes);
            }

            public override void Flush() { }
            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
