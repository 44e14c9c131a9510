/*
 * Saves unit training settings through "setTraining". The settings are keyed by string and
 * serialized whole into the "params" field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using drataVio.models;
using static drataVio.models.Town;

namespace drataVio.core.actions {
    public sealed class SetTraining : AbstractUpdate<DefaultResult> {
        public SetTraining(Dictionary<string, UnitTraining> training) :
			base("setTraining") { 
            AddField ("params",
                JsonConvert.SerializeObject(training));
        }
    }
}
