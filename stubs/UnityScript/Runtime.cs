// Stand-in for the UnityScript and Boo runtimes that the converted scripts call (not their code).
using System;
using System.Collections;

namespace UnityScript.Lang
{
	// UnityScript's growable Array.
	public class Array : IEnumerable
	{
		readonly ArrayList items = new ArrayList();

		public int length { get { return items.Count; } }
		public int Count { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }

		public void Add(object value) { items.Add(value); }
		public int Push(object value) { items.Add(value); return items.Count; }

		public object Pop()
		{
			object last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public void Remove(object value) { items.Remove(value); }
		public void Clear() { items.Clear(); }
		public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
		public override string ToString() { return string.Join(",", items.ToArray()); }
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) { return ((IEnumerable)obj).GetEnumerator(); }

		// UnityScript writes changed value types back into the collection; reference types need nothing.
		public static void Update(IEnumerator e, object newValue) { }
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) { return int.Parse(value.Trim()); }
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

		public static object Coerce(object value, Type toType)
		{
			return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
		}
	}
}
