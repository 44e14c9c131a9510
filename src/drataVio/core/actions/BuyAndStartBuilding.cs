/*
 * Starts a building purchase for a type that must exist in the loaded constants' buildings, and on
 * success records an analytics event.
 */
using System;
using System.Collections.Generic;
using drataVio.models;
using UnityEngine;
using UnityEngine.Analytics;

namespace drataVio.core.actions {
    public sealed class BuyAndStartBuilding : AbstractUpdate<DefaultResult> {
        private readonly string _buildingType;

        public BuyAndStartBuilding(string type) : base("buyAndStartBuilding") {
            if (!Models.con.buildings.ContainsKey(type)) throw new ArgumentException("type = " + type);

            _buildingType = type;
            AddField("type", type);
        }

        /// <summary>
        /// Runs after the response has updated the models. The building must exist in
        /// Models.town.buildings, and targetLevel is its stored level plus one: for example, level
        /// 3 reports 4.
        /// </summary>
        protected override void OnSuccess(DefaultResult result) {
            Town.Building building = Models.town.buildings[_buildingType];

            Analytics.CustomEvent("buyAndStartBuilding", new Dictionary<string, object> {
                {"userID", Models.user.userID},
                {"building", _buildingType},
                {"targetLevel", building.level + 1}
            });
        }
    }
}
