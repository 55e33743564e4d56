// Stand-in for UnityScript's Array (UnityScript.Lang), which can't be had here: a growable list of
// values with the members that src/ calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang {
	public class Array {
		readonly List<object> items;

		public Array(int length) { items = new List<object>(new object[length]); }
		Array(IEnumerable<object> values) { items = values.ToList(); }

		public static implicit operator Array(string[] values) => new Array(values);

		public object this[int index] {
			get => items[index];
			set => items[index] = value;
		}

		public void Add(object value) => items.Add(value);
		public void RemoveAt(int index) => items.RemoveAt(index);
		public void sort() => items.Sort((a, b) => string.CompareOrdinal(a?.ToString(), b?.ToString()));
		public string join(string separator) => string.Join(separator, items);
	}
}
