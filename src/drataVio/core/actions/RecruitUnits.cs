/*
 * Orders num units of a class through "recruitUnits". A negative count throws before any field is
 * added; zero is accepted.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions {
    public class RecruitUnits : AbstractUpdate<DefaultResult> {
        public RecruitUnits(UnitClass clazz, int num) :
			base("recruitUnits") { 
            if (num < 0) throw new ArgumentException("num = " + num);
            AddField("class", clazz.ToString());
			AddField("num", num);
        }
    }
}
