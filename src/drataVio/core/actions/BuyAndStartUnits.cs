/*
 * Orders units of one class and logs an analytics event on success.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public class BuyAndStartUnits : AbstractUpdate<DefaultResult> {
        private readonly UnitClass _unitClass;
        public BuyAndStartUnits(UnitClass clazz, int num) : base("buyAndStartUnits") {
            // A negative count throws; zero is accepted and sent. The class is sent by its enum
            // name.
            if (num < 0) throw new ArgumentException("num = " + num);
            _unitClass = clazz;
            AddField("class", clazz.ToString());
            AddField("num", num);
        }

        protected override void OnSuccess(DefaultResult result) {
            Analytics.CustomEvent("buyAndStartUnits", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"unitClass", _unitClass.ToString()}
            });
        }
    }
}
