// A small replacement of the Boo runtime library's builtins and runtime services: only what the game's scripts call.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Boo.Lang
{
	public static class Builtins
	{
		/// <summary>A typed array holding the values of the enumerable.</summary>
		public static Array array(Type elementType, IEnumerable values)
		{
			object[] all = values.Cast<object>().ToArray();
			Array result = Array.CreateInstance(elementType, all.Length);
			for (int i = 0; i < all.Length; i++) result.SetValue(all[i], i);
			return result;
		}

		public static Array matrix(Type elementType, int rows, int columns)
		{
			return Array.CreateInstance(elementType, rows, columns);
		}

		public static void print(object value)
		{
			Console.WriteLine(value);
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>The value as the type, through an implicit or explicit conversion its type declares.</summary>
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			MethodInfo op = FindConversion(value.GetType(), toType);
			if (op != null) return op.Invoke(null, new[] { value });
			return Convert.ChangeType(value, toType);
		}

		static MethodInfo FindConversion(Type from, Type to)
		{
			foreach (Type t in new[] { from, to })
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
				{
					if ((m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
						&& m.GetParameters()[0].ParameterType.IsAssignableFrom(from))
						return m;
				}
			}
			return null;
		}

		public static bool ToBool(object value)
		{
			if (value == null) return false;
			if (value is bool b) return b;
			MethodInfo op = FindConversion(value.GetType(), typeof(bool));
			if (op != null) return (bool)op.Invoke(null, new[] { value });
			if (value is string s) return s.Length > 0;
			if (value.GetType().IsPrimitive) return Convert.ToDouble(value) != 0;
			return true;
		}

		/// <summary>A negative index counts from the end of the collection.</summary>
		public static int NormalizeArrayIndex(ICollection collection, int index)
		{
			return index < 0 ? index + collection.Count : index;
		}

		public static double UnboxDouble(object value)
		{
			return Convert.ToDouble(value);
		}

		public static int Len(object value)
		{
			if (value is string s) return s.Length;
			if (value is ICollection c) return c.Count;
			return ((IEnumerable)value).Cast<object>().Count();
		}

		/// <summary>The slice [begin, end) of the array; negative bounds count from the end.</summary>
		public static Array GetRange2(Array source, int begin, int end)
		{
			int length = source.Length;
			if (begin < 0) begin += length;
			if (end < 0) end += length;
			begin = Math.Clamp(begin, 0, length);
			end = Math.Clamp(end, begin, length);
			Array result = Array.CreateInstance(source.GetType().GetElementType(), end - begin);
			Array.Copy(source, begin, result, 0, end - begin);
			return result;
		}
	}
}
