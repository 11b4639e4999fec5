// Stand-in for the Java layer (java.util.Vector): a growable list of objects with Java's
// semantics (IndexOf and RemoveElement compare by Equals).
using System.Collections.Generic;

namespace java.util
{
	public class Vector
	{
		private readonly List<object> items_ = new List<object>();

		public int Size() { return items_.Count; }
		public object ElementAt(int index) { return items_[index]; }
		public object FirstElement() { return items_[0]; }
		public object LastElement() { return items_[items_.Count - 1]; }
		public int IndexOf(object o) { return items_.IndexOf(o); }
		public void AddElement(object o) { items_.Add(o); }
		public void Add(object o) { items_.Add(o); }
		public void InsertElementAt(object o, int index) { items_.Insert(index, o); }
		public void SetElementAt(object o, int index) { items_[index] = o; }
		public void RemoveElementAt(int index) { items_.RemoveAt(index); }
		public bool RemoveElement(object o) { return items_.Remove(o); }
		public void RemoveAllElements() { items_.Clear(); }
	}
}
