// Stand-in for the Boo runtime library (Boo.Lang, Boo.Lang.Runtime) that UnityScript code
// compiled to C# calls. Not Boo; only the members the game calls.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>
		/// The value as the given type: itself when it already is one, else converted.
		/// </summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			if (toType.IsEnum)
			{
				return Enum.ToObject(toType, value);
			}
			return Convert.ChangeType(value, toType);
		}

		/// <summary>
		/// A boxed number as a float.
		/// </summary>
		public static float UnboxSingle(object value)
		{
			return Convert.ToSingle(value);
		}
	}
}
