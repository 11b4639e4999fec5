// Stand-in for the maker's framework (bririlin.unity.form): one screen of the form stack.
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	public class FormBase
	{
		private int id_;

		public FormBase(int id)
		{
			id_ = id;
		}

		public int GetId()
		{
			return id_;
		}

		public virtual bool Init()
		{
			return true;
		}

		public virtual bool Update()
		{
			return true;
		}

		public virtual void Draw(Graphics g)
		{
		}

		public virtual bool Resume()
		{
			return true;
		}

		public virtual bool Finish()
		{
			return true;
		}

		// Returns false when the form handled the touch.
		public virtual bool OnTouchEvent(TouchEvent e)
		{
			return true;
		}

		// -1: the form keeps no value of this type.
		public virtual int GetTouchValue(int type, int index)
		{
			return -1;
		}

		public virtual void SetTouchValue(int type, int value)
		{
		}
	}
}
