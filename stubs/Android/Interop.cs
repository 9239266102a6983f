// Stand-in for Android (not the real Mono.Android): the JNI bridge (Java.Interop, Android.Runtime), only as far as the generated binding calls it.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Android.StandIn;

namespace Java.Interop
{
    public interface IJavaPeerable { }

    [StructLayout(LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [FieldOffset(0)] int i;
        [FieldOffset(0)] long j;
        [FieldOffset(0)] IntPtr l;

        public JniArgumentValue(int value) { j = 0; l = IntPtr.Zero; i = value; }
        public JniArgumentValue(IntPtr value) { i = 0; j = 0; l = value; }

        internal int Int32 => i;
        internal IntPtr Reference => l;
    }

    public struct JniObjectReference
    {
        internal JniObjectReference(IntPtr handle) { Handle = handle; }
        public IntPtr Handle { get; }
    }

    public sealed class JniType
    {
        internal JniType(IntPtr handle) { PeerReference = new JniObjectReference(handle); }
        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        readonly string typeName;
        JavaClass javaClass;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            typeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public Type ManagedPeerType { get; }
        public JniInstanceMethods InstanceMethods { get; }
        public JniStaticMethods StaticMethods { get; }
        public JniType JniPeerType => new JniType(Class.Handle);

        // Looked up on first use, as a JVM loads a class: a name without a stand-in is NoClassDefFoundError.
        internal JavaClass Class => javaClass ??= JavaClass.Find(typeName);

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;
            internal JniInstanceMethods(JniPeerMembers members) { this.members = members; }

            /// <summary>
            /// The constructor arguments in parameters are ignored here, while the real call passes
            /// them on to the Java constructor.
            /// </summary>
            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
                => new JniObjectReference(members.Class.NewInstance(constructorSignature));

            /// <summary>
            /// The body is empty in this stub, so creation ends with the object made in
            /// StartCreateInstance.
            /// </summary>
            public unsafe void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* parameters) { }
        }

        public sealed class JniStaticMethods
        {
            readonly JniPeerMembers members;
            internal JniStaticMethods(JniPeerMembers members) { this.members = members; }

            public unsafe int InvokeInt32Method(string encodedMember, JniArgumentValue* parameters)
                => (int)members.Class.InvokeStatic(encodedMember, Arguments(encodedMember, parameters));

            public unsafe JniObjectReference InvokeObjectMethod(string encodedMember, JniArgumentValue* parameters)
                => new JniObjectReference(JavaHeap.Add(members.Class.InvokeStatic(encodedMember, Arguments(encodedMember, parameters))));

            static unsafe JniArgumentValue[] Arguments(string encodedMember, JniArgumentValue* parameters)
            {
                int count = JavaClass.ParameterCount(encodedMember);
                var args = new JniArgumentValue[count];
                for (int k = 0; k < count && parameters != null; k++)
                    args[k] = parameters[k];
                return args;
            }
        }
    }

    public static class TypeManager
    {
        /// <summary>
        /// This does nothing in the stub, so the lookups passed in are never registered or
        /// consulted.
        /// </summary>
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups) { }

        /// <summary>mappings holds "java/type:Managed.Type, Assembly" entries.</summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
        {
            string prefix = javaType + ":";
            string hit = mappings?.FirstOrDefault(m => m.StartsWith(prefix, StringComparison.Ordinal));
            return hit?.Substring(prefix.Length);
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        /// <summary>
        /// The real enum also has TransferGlobalRef, which this stub leaves out.
        /// </summary>
        TransferLocalRef = 1,
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        /// <summary>
        /// The signature and connector are dropped here, while the real attribute keeps them as
        /// Signature and Connector.
        /// </summary>
        public RegisterAttribute(string name, string signature, string connector) { Name = name; }
        public string Name { get; }
        public bool DoNotGenerateAcw { get; set; }
    }

    public class XAPeerMembers : Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }

    public static class JNIEnv
    {
        public static IntPtr NewArray(byte[] array) => array == null ? IntPtr.Zero : JavaHeap.Add(array.Clone());
        public static IntPtr NewArray(int[] array) => array == null ? IntPtr.Zero : JavaHeap.Add(array.Clone());

        public static void CopyArray(IntPtr src, byte[] dest) => Array.Copy((byte[])JavaHeap.Get(src), dest, dest.Length);
        public static void CopyArray(IntPtr src, int[] dest) => Array.Copy((int[])JavaHeap.Get(src), dest, dest.Length);

        public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
        {
            if (array_ptr == IntPtr.Zero) return null;
            var java = (Array)JavaHeap.Get(array_ptr);
            var copy = Array.CreateInstance(element_type, java.Length);
            Array.Copy(java, copy, java.Length);
            if (transfer == JniHandleOwnership.TransferLocalRef) JavaHeap.Delete(array_ptr);
            return copy;
        }

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            if (value == IntPtr.Zero) return null;
            var s = (string)JavaHeap.Get(value);
            if (transfer == JniHandleOwnership.TransferLocalRef) JavaHeap.Delete(value);
            return s;
        }

        public static void DeleteLocalRef(IntPtr jobject) => JavaHeap.Delete(jobject);
    }
}
