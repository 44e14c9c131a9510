/*
 * Keeps the town's unit production batches counting up as time passes. On each Town change, every
 * town.next entry whose clazz is "unitBattle" or "unitDefense" is matched by type to a
 * UnitNextEntry, which is created or updated. Entries whose model is no longer among the town.next
 * values are then deregistered and dropped. Each UnitNextEntry registers a timer with the per-unit
 * interval. On each timer callback it recomputes model.completed from server time and raises a
 * Town change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;

namespace drataVio.models.manager {
public sealed class NextModelManager {
        /// <summary>
        /// Holds one batch model and its timer; completed is written into that model object itself.
        /// </summary>
        private sealed class UnitNextEntry {
                private TimerController.Timer _unitTimer;

                public UnitNextEntry(Town.NextEntry model) {
                        this.model = model;

                        // Interval per unit, cut to whole seconds for the timer: 90 seconds over 4
                        // units gives 22.5, registered as 22.
                        double totalDurationSec = (model.dtEnd - model.dtStart).TotalSeconds;
                        double totalSecPerUnit = totalDurationSec / model.num;

                        _unitTimer = TimerController.RegisterTimer(
                                        model.dtEnd,
                                        OnUnitFinish,
                                        (int) totalSecPerUnit
                        );

                        // Sets completed right away, so a batch already under way starts with its
                        // real count instead of 0.
                        AdjustModelByPassedTime();
                }

                public Town.NextEntry model { get; private set; }

                /// <summary>
                /// The seconds-till-end argument goes unused; progress is recomputed from
                /// App.ServerNow.
                /// </summary>
                private void OnUnitFinish(double totalSecondsTillEnd) {
                        AdjustModelByPassedTime();
                        ChangeEventSource<Town>.MaybeFireChanged(null, Models.town, this);
                }

                /// <summary>
                /// Releases the timer registered for this batch.
                /// </summary>
                public void Deregister() {
                        TimerController.DeregisterTimer(_unitTimer);
                }

                public void UpdateModel(Town.NextEntry model) {
                        this.model = model;
                        // The timer follows the new batch's end and unit interval.
                        Deregister();
                        _unitTimer = TimerController.RegisterTimer(model.dtEnd, OnUnitFinish, (int) ((model.dtEnd - model.dtStart).TotalSeconds / model.num));
                        AdjustModelByPassedTime();
                }

                /// <summary>
                /// Completed is the elapsed fraction times the unit count, between 0 and num; e.g. 10
                /// units, 45% elapsed gives 4.
                /// </summary>
                private void AdjustModelByPassedTime() {
                        double totalDurationSec = (model.dtEnd - model.dtStart).TotalSeconds;
                        double passedSec = (App.ServerNow - model.dtStart).TotalSeconds;

                        // The clamp gives 0 for server times before dtStart and num for times
                        // after dtEnd.
                        model.completed = (int) Math.Max(0, Math.Min(model.num, model.num * (passedSec / totalDurationSec)));
                }
        }

        private List<UnitNextEntry> _unitNextEntries = new List<UnitNextEntry>();

        public NextModelManager() {
                Town.Changed += OnTownChanged;
        }

        private void OnTownChanged(object sender, ChangedArgs<Town> e) {
                foreach (Town.NextEntry model in e.Now.next.Values) {
                        if (model.clazz == "unitBattle" || model.clazz == "unitDefense") {
                                // Matching is by type, so a second batch with the same type
                                // updates the same entry.
                                UnitNextEntry entry = _unitNextEntries.FirstOrDefault(elem => elem.model.type == model.type);

                                if (entry == null) {
                                        _unitNextEntries.Add(new UnitNextEntry(model));
                                } else {
                                        entry.UpdateModel(model);
                                }
                        }
                }

                // cleanup previous batches
                foreach (UnitNextEntry entry in _unitNextEntries.ToArray()) {
                        // The loop runs over a copy because Remove would break enumeration of the
                        // live list; an entry stays only while its current model object is still
                        // found among town.next's values.
                        if (!e.Now.next.ContainsValue(entry.model)) {
                                // bundle is no longer there
                                entry.Deregister();
                                _unitNextEntries.Remove(entry);
                        }
                }
        }
}
}
