// Stand-in for Android (not the real Mono.Android): Android.OS, Net, Preferences, Telephony, Text, Graphics, Print, Provider, and Plugin.DeviceInfo.
using System;
using System.IO;
using Android.Content;
using Android.StandIn;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// Bundle has no public constructor here, so the app can't create one with new Bundle() as
        /// it can on Android.
        /// </summary>
        Bundle() { }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
    }

    public class Build
    {
        Build() { }

        public class VERSION
        {
            VERSION() { }

            /// <summary>API level 28 (Android 9).</summary>
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)28;
        }
    }

    public class Environment
    {
        Environment() { }

        /// <summary>The "sdcard": a folder in the device's data folder.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                string path = System.IO.Path.Combine(Device.DataFolder, "sdcard");
                Directory.CreateDirectory(path);
                return new Java.IO.File(path);
            }
        }
    }

    public class Process
    {
        Process() { }

        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Killing the app's own process ends its run on the device.</summary>
        public static void KillProcess(int pid)
        {
            if (pid == MyPid()) Device.EndProcess("Process.killProcess");
        }
    }
}

namespace Android.Net
{
    public class ConnectivityManager : Java.Lang.Object
    {
        internal ConnectivityManager() { }

        /// <summary>null while the network is off.</summary>
        public NetworkInfo ActiveNetworkInfo => Device.NetworkOn ? new NetworkInfo() : null;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo() { }

        public bool IsConnected => Device.NetworkOn;
    }
}

namespace Android.Preferences
{
    public class PreferenceManager : Java.Lang.Object
    {
        PreferenceManager() { }

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => SharedPreferences.Default;
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }

        /// <summary>The SIM's number is not known.</summary>
        public string Line1Number => "";

        /// <summary>
        /// slotIndex is ignored: every slot gives the same machine-based id, while Android gives
        /// the device id of the slot asked for.
        /// </summary>
        public string GetDeviceId(int slotIndex) => Plugin.DeviceInfo.CrossDeviceInfo.Current.Id;
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs() { }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly uint argb;

        Color(uint argb) { this.argb = argb; }

        public static Color PeachPuff => new Color(0xFFFFDAB9);
        /// <summary>
        /// Only PeachPuff and White are defined, and a Color exposes no channel values, unlike
        /// Android's Color.
        /// </summary>
        public static Color White => new Color(0xFFFFFFFF);
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly byte[] data;

        internal Bitmap(byte[] data) { this.data = data; }

        /// <summary>
        /// config and isMutable are ignored and the copy shares the same bytes, while Android
        /// builds a new bitmap in the requested config.
        /// </summary>
        public Bitmap Copy(Config config, bool isMutable) => new Bitmap(data);

        /// <summary>How the screen shows it: a PNG with its size, other formats as a picture.</summary>
        public override string ToString() => data.Length >= 24 && data[0] == 0x89 && data[1] == 'P'
            ? "(picture " + System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16)) + "x" + System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20)) + ")"
            : "(picture)";

        public sealed class Config : Java.Lang.Object
        {
            Config() { }
            public static Config Argb8888 { get; } = new Config();
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        BitmapFactory() { }

        public static Bitmap DecodeStream(Stream @is)
        {
            var copy = new MemoryStream();
            @is.CopyTo(copy);
            // As on Android, data that is not an image (PNG, JPEG, GIF, BMP, WebP) decodes to null.
            byte[] d = copy.ToArray();
            string head = d.Length >= 4 ? System.Text.Encoding.Latin1.GetString(d, 0, 4) : "";
            bool image = head == "\x89PNG" || head.StartsWith("\xFF\xD8") || head.StartsWith("GIF8") || head.StartsWith("BM") || head == "RIFF";
            return image ? new Bitmap(d) : null;
        }
    }

    public abstract class ColorSpace : Java.Lang.Object
    {
        internal ColorSpace() { }
    }
}

namespace Android.Print
{
    public sealed class PrintAttributes : Java.Lang.Object
    {
        PrintAttributes() { }
    }
}

namespace Android.Provider
{
    public sealed class MediaStore : Java.Lang.Object
    {
        MediaStore() { }
    }

    public sealed class Telephony : Java.Lang.Object
    {
        Telephony() { }
    }
}

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string Id { get; }
        string DeviceName { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new MachineInfo();

        /// <summary>This machine: its name, and an id made from it (16 hex digits, like an Android id).</summary>
        sealed class MachineInfo : IDeviceInfo
        {
            public string Id
            {
                get
                {
                    ulong h = 14695981039346656037;
                    foreach (char c in System.Environment.MachineName) { h ^= c; h *= 1099511628211; }
                    return h.ToString("x16");
                }
            }

            public string DeviceName => System.Environment.MachineName;
        }
    }
}
