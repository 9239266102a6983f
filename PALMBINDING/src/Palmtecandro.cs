/*
 * Exposes the static methods of the Java class com/prilaria/palmtecandro/palmtecandro and its
 * no-argument constructor to managed code through JNI. One static member table, _members, is bound
 * to that Java class, and every call goes through it, naming its target by a "name.signature"
 * string. Managed arrays are copied into new Java arrays for a call and copied back afterwards.
 * Returned Java arrays and strings become managed values, and their local references are released.
 * The code enforces no order between the calls.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace PALMBINDING {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']"
	[global::Android.Runtime.Register ("com/prilaria/palmtecandro/palmtecandro", DoNotGenerateAcw=true)]
	public class Palmtecandro : global::Java.Lang.Object {
		/// <summary>
		/// The lookup strings below must match the Java declarations exactly, because the member
		/// table resolves methods by them.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("com/prilaria/palmtecandro/palmtecandro", typeof (Palmtecandro));
		/// <summary>
		/// Raw JNI handle of the Java class, taken from the shared member table.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// These overrides report the same shared class and managed type to the base
		/// Java.Lang.Object.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer tells whether this object takes ownership
		/// of that reference.
		/// </summary>
		protected Palmtecandro (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}


		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/constructor[@name='palmtecandro' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe Palmtecandro () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached, so no second Java object is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			try {
				// StartCreateInstance yields the Java reference, SetHandle takes over its local
				// reference, and FinishCreateInstance completes construction, so the three steps
				// must keep this order.
				var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
			} finally {
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevBaudrateSet' and count(parameter)=0]"
		[Register ("jnidevBaudrateSet", "()I", "")]
		public static unsafe int JnidevBaudrateSet ()
		{
			try {
				// The Java int result is returned unchanged, with no mapping of its value.
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevBaudrateSet.()I", null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevClose' and count(parameter)=0]"
		[Register ("jnidevClose", "()I", "")]
		public static unsafe int JnidevClose ()
		{
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevClose.()I", null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevDataByteRead' and count(parameter)=0]"
		[Register ("jnidevDataByteRead", "()[B", "")]
		public static unsafe byte[] JnidevDataByteRead ()
		{
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod ("jnidevDataByteRead.()[B", null);
				// GetArray copies the returned Java byte array into a new managed array and,
				// because of TransferLocalRef, releases the local reference.
				return (byte[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (byte));
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevDataByteWrite' and count(parameter)=2 and parameter[1][@type='byte[]'] and parameter[2][@type='int']]"
		[Register ("jnidevDataByteWrite", "([BI)I", "")]
		public static unsafe int JnidevDataByteWrite (byte[] p0, int p1)
		{
			// The contents of p0 are copied into a new Java array, and p1 is passed as a separate
			// int argument.
			var __a0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__a0);
				__args [1] = new JniArgumentValue (p1);
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevDataByteWrite.([BI)I", __args);
				return __rm;
			} finally {
				// This runs whether the call returns or throws. It copies the Java array back into
				// p0 so the caller sees any changes made on the Java side, then frees the local
				// reference. A null p0 skips both steps.
				if (p0 != null) {
					JNIEnv.CopyArray (__a0, p0);
					JNIEnv.DeleteLocalRef (__a0);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevDataRead' and count(parameter)=0]"
		[Register ("jnidevDataRead", "()Ljava/lang/String;", "")]
		public static unsafe string JnidevDataRead ()
		{
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod ("jnidevDataRead.()Ljava/lang/String;", null);
				// The returned java.lang.String becomes a managed string, and its local reference
				// is released.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevDataWrite' and count(parameter)=2 and parameter[1][@type='int[]'] and parameter[2][@type='int']]"
		[Register ("jnidevDataWrite", "([II)I", "")]
		public static unsafe int JnidevDataWrite (int[] p0, int p1)
		{
			// Same pattern as the byte version, using an int array and the "([II)I" signature.
			var __a0 = JNIEnv.NewArray (p0);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (__a0);
				__args [1] = new JniArgumentValue (p1);
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevDataWrite.([II)I", __args);
				return __rm;
			} finally {
				if (p0 != null) {
					JNIEnv.CopyArray (__a0, p0);
					JNIEnv.DeleteLocalRef (__a0);
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevOpen' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("jnidevOpen", "(I)I", "")]
		public static unsafe int JnidevOpen (int p0)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0);
				// p0 is the single int argument matching the "(I)I" signature.
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevOpen.(I)I", __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevPrint' and count(parameter)=0]"
		[Register ("jnidevPrint", "()I", "")]
		public static unsafe int JnidevPrint ()
		{
			try {
				var __rm = _members.StaticMethods.InvokeInt32Method ("jnidevPrint.()I", null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.prilaria.palmtecandro']/class[@name='palmtecandro']/method[@name='jnidevReadBarcode' and count(parameter)=0]"
		[Register ("jnidevReadBarcode", "()Ljava/lang/String;", "")]
		public static unsafe string JnidevReadBarcode ()
		{
			try {
				var __rm = _members.StaticMethods.InvokeObjectMethod ("jnidevReadBarcode.()Ljava/lang/String;", null);
				// The conversion and reference release work as in JnidevDataRead.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

	}
}
