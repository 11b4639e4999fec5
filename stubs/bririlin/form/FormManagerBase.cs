// Stand-in for the maker's framework (bririlin.unity.form): the form stack and its frame loop.
using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	public class FormManagerBase
	{
		// The manager the player and the touch registry work with.
		internal static FormManagerBase active_;

		// forms_[0] is the bottom form.
		private List<FormBase> forms_ = new List<FormBase>();

		private FormBase current_;

		internal Graphics screen_;

		protected FormManagerBase()
		{
			active_ = this;
		}

		// The player runs frames as fast as it can.
		protected void SetTargetFps(int fps)
		{
		}

		public virtual void Resume()
		{
			if (forms_.Count > 0) GetTopForm().Resume();
		}

		protected virtual void PreUpdate()
		{
		}

		protected virtual void Updated()
		{
		}

		protected virtual void PreDraw()
		{
		}

		protected virtual void Drawn()
		{
		}

		// True: the manager asks for the quit confirmation itself.
		protected virtual bool DoTerminationDialog()
		{
			return true;
		}

		public FormBase GetTopForm()
		{
			return forms_.Count == 0 ? null : forms_[forms_.Count - 1];
		}

		// The form being updated, else the top one.
		public FormBase GetCurrentForm()
		{
			return current_ != null ? current_ : GetTopForm();
		}

		public FormBase GetForm(int i)
		{
			return forms_[i];
		}

		public int GetFormsNum()
		{
			return forms_.Count;
		}

		public bool Push(FormBase f)
		{
			return Push(GetCurrentForm(), f);
		}

		// Directly above over, below the forms it pushed before, so pushes show in call order.
		public bool Push(FormBase over, FormBase f)
		{
			int i = forms_.IndexOf(over);
			forms_.Insert(i < 0 ? forms_.Count : i + 1, f);
			return f.Init();
		}

		public bool Pop()
		{
			return forms_.Count > 0 && Remove(GetTopForm());
		}

		public bool Remove(FormBase f)
		{
			bool top = f == GetTopForm();
			if (!forms_.Remove(f)) return false;
			f.Finish();
			if (top && forms_.Count > 0) GetTopForm().Resume();
			return true;
		}

		// A form already in the stack stays (the forms above it end); else all end and f starts.
		public bool ChangeCurrentForm(FormBase f, bool b)
		{
			int i = forms_.IndexOf(f);
			FinishAbove(i);
			if (i >= 0) return f.Resume();
			forms_.Add(f);
			return f.Init();
		}

		// Ends the program: Frame returns false from now on.
		public bool RemoveAllForms()
		{
			FinishAbove(-1);
			return true;
		}

		private void FinishAbove(int i)
		{
			while (forms_.Count > i + 1)
			{
				FormBase top = GetTopForm();
				forms_.RemoveAt(forms_.Count - 1);
				top.Finish();
			}
		}

		// Every frame draws all forms.
		public void DrawAllForms()
		{
		}

		// The player never pauses.
		public bool IsPause()
		{
			return false;
		}

		// One frame: the top form updates, then every form draws bottom to top.
		public bool Frame()
		{
			if (forms_.Count == 0) return false;
			Canvas canvas = Canvas.GetInstance();
			canvas.BeginFrame();
			PreUpdate();
			current_ = GetTopForm();
			current_.Update();
			current_ = null;
			canvas.EndFrame();
			if (forms_.Count == 0) return false;
			Updated();
			GameView view = GameView.GetInstance();
			view.ClearTouchComponent();
			PreDraw();
			if (screen_ == null) screen_ = new Graphics();
			screen_.BeginFrame();
			foreach (FormBase f in forms_.ToArray())
			{
				view.owner_ = f;
				screen_.SetOrigin(0, 0);
				screen_.ClearClip();
				f.Draw(screen_);
			}
			view.owner_ = null;
			Drawn();
			return forms_.Count > 0;
		}
	}
}
