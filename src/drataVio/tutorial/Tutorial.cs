using System;
using drataVio.models;

namespace drataVio.tutorial {
	/// <summary>
	/// The tutorial steps. Each call returns a step object; steps of the same name share their
	/// read state.
	/// </summary>
	public static class Tutorial {
		private sealed class Step : ATutorialStep {
			private readonly Func<bool> _condition;

			public Step(string name, Func<bool> condition = null) : base(name) {
				_condition = condition;
			}

			public override bool Init() {
				return _condition == null || _condition();
			}
		}

		public static ATutorialStep WelcomeStep() { return new Step("welcome"); }
		public static ATutorialStep MainBuildingStep() { return new Step("mainBuilding"); }
		public static ATutorialStep TrainingStep() { return new Step("training"); }
		// Shown once the church is built.
		public static ATutorialStep ChurchReadyStep() { return new Step("churchReady", () => Models.town.buildings.ContainsKey("church") && Models.town.buildings["church"].level > 0); }
		// Shown once the town runs short of energy.
		public static ATutorialStep EnergyStep() { return new Step("energy", () => Models.town.GetEnergyLevel() < 1); }
		public static ATutorialStep OutpostAvailableStep() { return new Step("outpostAvailable"); }
		public static ATutorialStep MapStep() { return new Step("map"); }
		public static ATutorialStep VictoryStep() { return new Step("victory"); }
		public static ATutorialStep MapRestartedStep() { return new Step("mapRestarted"); }
		public static ATutorialStep DefenseStep() { return new Step("defense"); }
		public static ATutorialStep ShopStep() { return new Step("shop"); }
		public static ATutorialStep TransferWaresStep() { return new Step("transferWares"); }
	}
}
