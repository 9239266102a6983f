// Stand-in for Android (not the real Mono.Android): Java.Lang, Java.IO and Java.Util as the app uses them.
using System;
using System.IO;
using System.Text;
using Android.Runtime;
using Android.StandIn;

namespace Java.Lang
{
    /// <summary>Root of every Java-bound type.</summary>
    public class Object : Java.Interop.IJavaPeerable
    {
        IntPtr handle;

        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer) { this.handle = handle; }

        public IntPtr Handle => handle;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { handle = value; }

        public virtual Java.Interop.JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        /// <summary>
        /// This stub boxes the int as a Boxed value, while Mono.Android creates a
        /// Java.Lang.Integer.
        /// </summary>
        public static implicit operator Object(int value) => new Boxed(value);
    }

    public sealed class JavaSystem
    {
        JavaSystem() { }

        /// <summary>Ends the app's run on the device (not the host process).</summary>
        public static void Exit(int status) => Device.EndProcess("System.exit(" + status + ")");
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        readonly string path;

        public File(File parent, string child) { path = System.IO.Path.Combine(parent.path, child); }

        internal File(string path) { this.path = path; }

        public override string ToString() => path;
    }

    public abstract class Reader : Java.Lang.Object
    {
        public virtual bool Ready() => false;
        /// <summary>
        /// This stub always skips nothing and returns 0, while Java's Reader.skip discards up to n
        /// characters.
        /// </summary>
        public virtual long Skip(long n) => 0;
        public virtual void Close() { }
    }

    public abstract class Writer : Java.Lang.Object
    {
        /// <summary>Java semantics: writes the single character with that code.</summary>
        public virtual void Write(int oneChar) => Write(((char)oneChar).ToString());
        public abstract void Write(string str);
        public virtual void Flush() { }
        public virtual void Close() { }
    }

    public class InputStreamReader : Reader
    {
        readonly Stream stream;
        public InputStreamReader(Stream s) { stream = s; }
        public override bool Ready() => stream.CanSeek && stream.Position < stream.Length;
        public override void Close() => stream.Dispose();
    }

    public class OutputStreamWriter : Writer
    {
        readonly Stream stream;
        public OutputStreamWriter(Stream s) { stream = s; }
        public override void Write(string str)
        {
            // A null string is written as the text "null" here, while Java's Writer.write(String)
            // throws NullPointerException.
            byte[] bytes = Encoding.UTF8.GetBytes(str ?? "null");
            stream.Write(bytes, 0, bytes.Length);
        }
        public override void Flush() => stream.Flush();
        public override void Close() { Flush(); stream.Dispose(); }
    }

    public class BufferedReader : Reader
    {
        readonly Reader reader;
        public BufferedReader(Reader r) { reader = r; }
        public override bool Ready() => reader.Ready();
        public override long Skip(long n) => reader.Skip(n);
        public override void Close() => reader.Close();
    }

    public class BufferedWriter : Writer
    {
        readonly Writer writer;
        readonly StringBuilder buffer = new StringBuilder();
        public BufferedWriter(Writer w) { writer = w; }
        public override void Write(string str) => buffer.Append(str ?? "null");
        public override void Flush()
        {
            if (buffer.Length > 0) { writer.Write(buffer.ToString()); buffer.Clear(); }
            writer.Flush();
        }
        public override void Close() { Flush(); writer.Close(); }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        readonly Guid value;
        UUID(Guid value) { this.value = value; }
        public static UUID FromString(string name) => new UUID(Guid.Parse(name));
        public override string ToString() => value.ToString();
    }
}
