using drataVio.core.actions;
using drataVio.models;
using UnityEngine;

namespace drataVio.tutorial {
	/// <summary>
	/// One tutorial hint, known by its name. It is read once it has been queued (Continue) or
	/// completed; the read state is kept in PlayerPrefs and sent to the server.
	/// </summary>
	public abstract class ATutorialStep {
		private const string NAMESPACE = "tutorial";

		private readonly string _name;
		public bool noSound;
		public bool useFemaleSpeaker;

		protected ATutorialStep(string name) {
			_name = name;
		}

		/// <summary>
		/// The localized text for the step's name, key "tutorial.[name]".
		/// </summary>
		public string text {
			get { return Models.i18n.Get(string.Format("{0}.{1}", NAMESPACE, _name)); }
		}

		public bool IsCompleted() {
			return PlayerPrefs.GetInt(GetKey()) == 1;
		}

		/// <summary>
		/// False when the step cannot be shown now; it and its successors are skipped.
		/// </summary>
		public virtual bool Init() {
			return true;
		}

		/// <summary>
		/// The next step of the chain; null ends it.
		/// </summary>
		public virtual ATutorialStep GetSuccessor() {
			return null;
		}

		/// <summary>
		/// Called when the step is queued; a queued step counts as read.
		/// </summary>
		public void Continue() {
			Complete();
		}

		public void Complete() {
			if (IsCompleted()) {
				return;
			}
			PlayerPrefs.SetInt(GetKey(), 1);
			PlayerPrefs.Save();

			new SetTutorialStepRead(_name).Run();
		}

		private string GetKey() {
			return string.Format("{0}_{1}", NAMESPACE, _name);
		}
	}
}
