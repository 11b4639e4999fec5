using System;
using bririlin.unity.ui;
using form;

namespace main
{
	/// <summary>
	/// The class Unity starts. Start creates AppData, its forms and the FormManager and pushes the
	/// boot form; each Update runs one frame and returns false once the forms have ended.
	/// </summary>
	public class Main : UnityEngine.MonoBehaviour
	{
		// Set by the main menu's QR-code button.
		public static bool QRCode;

		private static SoundData jingle_;
		private static int jingleFrames_;

		public void Start()
		{
			AppData apdat = AppData.GetInstance();
			FormManager formMan = FormManager.GetInstance();
			apdat.frmBoot_ = new BootForm();
			apdat.frmTitle_ = new TitleForm();
			apdat.frmGame_ = new GameForm();
			formMan.Push(apdat.frmBoot_);
		}

		public bool Update()
		{
			return FormManager.GetInstance().Frame();
		}

		/// <summary>
		/// Registers the jingle about to play and how many frames it lasts.
		/// </summary>
		public static void SetJingle(SoundData jingle, int frames)
		{
			jingle_ = jingle;
			jingleFrames_ = frames;
		}
	}
}
