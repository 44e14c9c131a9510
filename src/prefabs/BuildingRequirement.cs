/*
 * Shows a building requirement: the building's transparent icon, its localized name from the key
 * "building.<type>.name", and the localized word for level followed by a space and the number.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
    public class BuildingRequirement : ARequirement {
        public Image _icon;
        public Text _textRequirement;
        public Text _textLevel;

        public override void SetData(string type, int level) {
            _icon.sprite = Models.con.buildings[type].iconTransparent;
            _textRequirement.text = Models.i18n.Get( $"building.{type}.name" );
            _textLevel.text = $"{Models.i18n.Get("level")} {level}";
        }
    }
}
