/*
 * Fills the Text component on its object with the localized string for _key, upper-cased when
 * _upperCase is set, each time a Localization change event arrives while the component is enabled.
 * Enabling doesn't refresh it, so the text updates only on the next change.
 */
using scene.ui;
using UnityEngine.UI;
using UnityEngine;
using System;
using drataVio.models;

namespace drataVio.core
{

    public class Translator : MonoBehaviour
    {
        public string _key;
        public bool _upperCase;

        void OnEnable() {
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
        }

        void OnDisable() {
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged(object sender, ChangedArgs<Localization> args) {
            Refresh();
        }

        void Refresh()
        {
            // Both checks throw rather than leave the text unset; the key error names the object
            // through gameObject.GetPath().
            if (Models.i18n == null) {
                throw new InvalidOperationException("Models.i18n not set on Localization.Changed");
            }

            if (string.IsNullOrEmpty(_key)) {
                throw new ArgumentNullException("_key isn't set for " + gameObject.GetPath());
            }

            // Objects without a Text component are left unchanged once both checks pass.
            Text text = GetComponent <Text>();
            if (text != null)
            {
                text.text = _upperCase ? Models.i18n.Get(_key).ToUpper() : Models.i18n.Get(_key);
            }  
        }
    }
}
