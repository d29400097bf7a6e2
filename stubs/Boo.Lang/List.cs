// A small replacement of the Boo runtime library's lists: only the members the game's scripts call.
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	/// <summary>A growable list whose negative indexes count from the end.</summary>
	public class List<T> : IList<T>
	{
		protected readonly System.Collections.Generic.List<T> items = new System.Collections.Generic.List<T>();

		public List() { }

		public List(IEnumerable values)
		{
			foreach (object v in values) items.Add((T)v);
		}

		public int Count { get { return items.Count; } }
		public bool IsReadOnly { get { return false; } }

		int Normalize(int index) { return index < 0 ? index + items.Count : index; }

		public T this[int index]
		{
			get { return items[Normalize(index)]; }
			set { items[Normalize(index)] = value; }
		}

		public void Add(T item) { items.Add(item); }

		public List<T> AddUnique(T item)
		{
			if (!items.Contains(item)) items.Add(item);
			return this;
		}

		public List<T> AddRange(IEnumerable values)
		{
			foreach (object v in values) items.Add((T)v);
			return this;
		}

		public bool Remove(T item) { return items.Remove(item); }
		public void Clear() { items.Clear(); }
		public bool Contains(T item) { return items.Contains(item); }
		public int IndexOf(T item) { return items.IndexOf(item); }
		public void Insert(int index, T item) { items.Insert(Normalize(index), item); }
		public void RemoveAt(int index) { items.RemoveAt(Normalize(index)); }
		public void CopyTo(T[] array, int index) { items.CopyTo(array, index); }

		/// <summary>Sorts in place with the default comparer and returns the list.</summary>
		public List<T> Sort()
		{
			items.Sort();
			return this;
		}

		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
	}

	/// <summary>Boo's untyped list.</summary>
	public class List : List<object>
	{
		public List() { }

		public List(IEnumerable values) : base(values) { }

		/// <summary>Boo's (items, takeOwnership) form; the items are copied either way.</summary>
		public List(IEnumerable values, bool takeOwnership) : base(values) { }

		public new List AddUnique(object item) { base.AddUnique(item); return this; }
		public new List Sort() { base.Sort(); return this; }

		public static List operator +(List lhs, IEnumerable rhs)
		{
			List sum = new List(lhs);
			sum.AddRange(rhs);
			return sum;
		}
	}

	/// <summary>Boo's hash table.</summary>
	public class Hash : Hashtable { }

	/// <summary>Anything Boo can call with an argument array.</summary>
	public interface ICallable
	{
		object Call(object[] args);
	}
}
