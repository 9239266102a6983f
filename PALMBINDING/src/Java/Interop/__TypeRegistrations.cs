/*
 * Registers package type mappings with TypeManager, here empty, and resolves Java type names to
 * managed Types.
 */
namespace Java.Interop {
	internal class __TypeRegistrations {
		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (new string[]{ }, new System.Converter<string, global::System.Type> [] {  });
		}

		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string _result = TypeManager.LookupTypeMapping (mappings, javaType);
			// Without a mapping, null is returned before Type.GetType is tried.
			if (_result == null)
				return null;
			return global::System.Type.GetType (_result);
		}
	}
}
