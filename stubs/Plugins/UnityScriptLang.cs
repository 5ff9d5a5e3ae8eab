// Stand-in for the UnityScript language library (UnityScript.Lang: the JavaScript-style Array
// and the length extension) that UnityScript code compiled to C# calls. Not UnityScript; only
// the members the game calls.
using System.Collections;

namespace UnityScript.Lang
{
	/// <summary>
	/// A growable list of objects.
	/// </summary>
	public class Array : IEnumerable
	{
		private readonly ArrayList items = new ArrayList();

		public Array(params object[] items)
		{
			this.items.AddRange(items);
		}

		/// <summary>
		/// The items of the collection; none for null (an unset field).
		/// </summary>
		public Array(IEnumerable collection)
		{
			if (collection != null)
			{
				foreach (object item in collection)
				{
					items.Add(item);
				}
			}
		}

		public int length
		{
			get { return items.Count; }
		}

		public object this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array array)
		{
			return array.Length;
		}
	}
}
