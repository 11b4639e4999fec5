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

		// The jingle about to play; the player has no music to hold back for it.
		public static void SetJingle(SoundData jingle, int frames)
		{
		}
	}
}
