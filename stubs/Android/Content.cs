// Stand-in for Android (not the real Mono.Android): Android (Manifest, Resource), Android.Content and Android.Content.PM.
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Runtime;
using Android.StandIn;

namespace Android
{
    public sealed class Manifest
    {
        Manifest() { }

        public sealed class Permission
        {
            Permission() { }
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The platform's own resources.</summary>
    public sealed class Resource
    {
        Resource() { }

        public sealed class Id
        {
            Id() { }
            public const int Home = 16908332;
        }

        public sealed class Layout
        {
            Layout() { }
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string LayoutInflaterService = "layout_inflater";
        public const string TelephonyService = "phone";

        protected Context() { }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Context ApplicationContext => Android.App.Application.Context;

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual string PackageName => AppManifest.Package;

        /// <summary>Every permission is granted on this device.</summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService: return new Android.Net.ConnectivityManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case LayoutInflaterService: return new Android.Views.LayoutInflater(this);
                // Names other than these three give null in this stub. Android returns a manager
                // for every system service name it defines.
                default: return null;
            }
        }

        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent);
    }

    public class Intent : Java.Lang.Object
    {
        /// <summary>
        /// This stub ignores the context, whereas Android takes its package name to build the
        /// component.
        /// </summary>
        public Intent(Context packageContext, Type type) { ActivityType = type; }

        internal Type ActivityType { get; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs() { }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo() { }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    /// <summary>Knows one package: the app, as its manifest describes it.</summary>
    public abstract class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new AppPackageManager();

        internal PackageManager() { }

        public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

        sealed class AppPackageManager : PackageManager
        {
            public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
            {
                // Only the app's own package is known here. Other names throw
                // KeyNotFoundException, where Android throws PackageManager.NameNotFoundException.
                if (packageName != AppManifest.Package)
                    throw new KeyNotFoundException("PackageManager.NameNotFoundException: " + packageName);
                return new PackageInfo { VersionCode = AppManifest.VersionCode, VersionName = AppManifest.VersionName };
            }
        }
    }
}
