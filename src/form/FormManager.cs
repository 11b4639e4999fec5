/*
 * A singleton form manager running at 20 frames per second. Before each update it compares the top
 * form with the one seen on the previous update, delaying talk sub forms whose speaking character
 * changed and stamping a touch time on certain sub forms. It also counts update loops and, on
 * termination, may call the SDK quit instead of showing the base dialog.
 */
using java.io;
using bririlin.unity.form;
using bririlin.unity.ui;
using java.lang;
using UnityEngine;
using bririlin.unity.util;
using main;


namespace form
{
	public class FormManager : FormManagerBase
	{
		private int lastTopFormId_;

		private int lastTopFormType_;

		private int lastTopFormChara_;

		public int loopCounter_;

		private static FormManager instance_ = null;

		internal FormManager()
		{
			SetTargetFps(20);
			this.lastTopFormId_ = -1;
			this.lastTopFormType_ = -1;
		}

		/// <summary>
		/// Created lazily on first call, with no locking.
		/// </summary>
		public static FormManager GetInstance()
		{
			if (FormManager.instance_ == null)
			{
				FormManager.instance_ = new FormManager();
			}
			return FormManager.instance_;
		}

		public override void Resume()
		{
			base.Resume();
		}

		protected override void PreUpdate()
		{
			base.PreUpdate();
			FormBase topForm = base.GetTopForm();
			// Type and character are recorded only for sub forms, while lastTopFormId_ is updated
			// for every top form.
			if (topForm.GetId() == AppData.FORMID_SUB)
			{
				SubForm subForm = (SubForm)topForm;
				// Back-to-back talk sub forms with different speaker indices get wait_ set to 5.
				if (topForm.GetId() == this.lastTopFormId_ && subForm.type_ == SubForm.TYPE_TALK && subForm.type_ == this.lastTopFormType_ && subForm.humanCharaIndex_ != this.lastTopFormChara_)
				{
					subForm.wait_ = 5;
				}
				// If the previous top form had id 2, a type-0 sub form gets the current time in
				// touchInvalidTime_.
				if (this.lastTopFormId_ == 2 && subForm.type_ == 0)
				{
					subForm.touchInvalidTime_ = JSystem.CurrentTimeMillis();
				}
				this.lastTopFormType_ = subForm.type_;
				this.lastTopFormChara_ = subForm.humanCharaIndex_;
			}
			this.lastTopFormId_ = topForm.GetId();
		}

		protected override void Updated()
		{
			AppData appData = AppData.GetInstance();
			// Wraps below int.MaxValue instead of overflowing.
			this.loopCounter_ = (this.loopCounter_ + 1) % 2147483647;
			base.Updated();
		}

		protected override void PreDraw()
		{
			base.PreDraw();
		}

		protected override void Drawn()
		{
			base.Drawn();
		}

        protected override bool DoTerminationDialog()
        {
            Debug.LogWarning("DoTerminationDialog");
            // When the flag is set, the SDK quit is called and false is returned, so the base
            // termination dialog is skipped.
            if (GameDefines.B_NeedCallSDKQuit)
            {
                TalkingDataGA.DoSDKCallQuit();
                return false;
            }
            return base.DoTerminationDialog();
		}
    }
}
