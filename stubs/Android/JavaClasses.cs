// Stand-in for Android (not the real Mono.Android): the Java side behind the JNI bridge: a handle table and the Java classes the device has (the Palmtec printer library).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Java.Interop;

namespace Android.StandIn
{
    /// <summary>Java objects handed to managed code as handles (local references).</summary>
    internal static class JavaHeap
    {
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();
        static long next = 0x1000;

        public static IntPtr Add(object value)
        {
            if (value == null) return IntPtr.Zero;
            lock (objects)
            {
                var handle = new IntPtr(next += 8);
                objects[handle] = value;
                return handle;
            }
        }

        public static object Get(IntPtr handle)
        {
            lock (objects)
                return objects.TryGetValue(handle, out var o) ? o : throw new InvalidOperationException("JNI: invalid reference 0x" + handle.ToString("x"));
        }

        public static void Delete(IntPtr handle) { lock (objects) objects.Remove(handle); }
    }

    /// <summary>A Java class the device can load.</summary>
    internal abstract class JavaClass
    {
        IntPtr handle;
        public IntPtr Handle => handle == IntPtr.Zero ? handle = JavaHeap.Add(this) : handle;

        public static JavaClass Find(string jniName)
        {
            switch (jniName)
            {
                case PalmtecPrinter.JniName: return PalmtecPrinter.Instance;
                default: throw new TypeLoadException("java.lang.NoClassDefFoundError: " + jniName);
            }
        }

        /// <summary>Counts the parameters in "name.(sig)ret" or "(sig)V".</summary>
        public static int ParameterCount(string encoded)
        {
            int start = encoded.IndexOf('(') + 1, end = encoded.IndexOf(')');
            int count = 0;
            for (int k = start; k < end; k++)
            {
                while (encoded[k] == '[') k++;
                if (encoded[k] == 'L') k = encoded.IndexOf(';', k);
                count++;
            }
            return count;
        }

        public virtual IntPtr NewInstance(string signature) => JavaHeap.Add(new object());

        public abstract object InvokeStatic(string encodedMember, JniArgumentValue[] args);

        protected Exception NoSuchMethod(string encodedMember) => new MissingMethodException("java.lang.NoSuchMethodError: " + encodedMember);
    }

    /// <summary>
    /// The Palmtec handheld's printer library (com/prilaria/palmtecandro/palmtecandro). Data written
    /// while the device is open is buffered; jnidevPrint sends the buffer to paper, i.e. appends it
    /// to palmtec-printer.txt in the data folder. Calls return 0 on success, -1 when the device is not open.
    /// </summary>
    internal sealed class PalmtecPrinter : JavaClass
    {
        public const string JniName = "com/prilaria/palmtecandro/palmtecandro";
        public const string FileName = "palmtec-printer.txt";
        public static readonly PalmtecPrinter Instance = new PalmtecPrinter();

        readonly MemoryStream buffer = new MemoryStream();
        bool open;

        public override object InvokeStatic(string encodedMember, JniArgumentValue[] args)
        {
            lock (this)
            {
                switch (encodedMember)
                {
                    case "jnidevOpen.(I)I":
                        open = true;
                        buffer.SetLength(0);
                        return 0;
                    case "jnidevClose.()I":
                        if (!open) return -1;
                        open = false;
                        buffer.SetLength(0);
                        return 0;
                    case "jnidevDataByteWrite.([BI)I":
                    {
                        var data = (byte[])JavaHeap.Get(args[0].Reference);
                        return Write(data.Length, args[1].Int32, k => data[k]);
                    }
                    case "jnidevPrint.()I":
                        if (!open) return -1;
                        Device.Print(FileName, buffer.ToArray());
                        buffer.SetLength(0);
                        return 0;
                    default:
                        throw NoSuchMethod(encodedMember);
                }
            }
        }

        int Write(int length, int count, Func<int, byte> at)
        {
            if (!open) return -1;
            count = Math.Min(Math.Max(count, 0), length);
            for (int k = 0; k < count; k++) buffer.WriteByte(at(k));
            return 0;
        }
    }
}
