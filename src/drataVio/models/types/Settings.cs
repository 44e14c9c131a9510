/*
 * Named boolean settings with change events. Each instance registers itself by name in the static
 * instance map when it is built. Local settings persist on the device through PlayerPrefs. User
 * settings live in Models.user.settings and are sent to the server with ModifyUser. They also
 * raise Changed when a User change flips their value. Subclass SetValue stores the value first and
 * then calls the base, which raises Changed.
 */
using System.Collections.Generic;

using UnityEngine;

using drataVio.core.actions;

namespace drataVio.models.types {
public abstract class Settings {
        public sealed class SettingChangedEvent : System.EventArgs {
                public SettingChangedEvent(Settings setting) {
                        this.setting = setting;
                }

                public Settings setting { get; private set; }
        }

        private class LocalSetting : Settings {
                private const string NAMESPACE = "setting";


                public LocalSetting(string name, bool defaultValue) : base(name, defaultValue) {
                }

                /// <summary>
                /// Any stored nonzero int reads as true; without a stored key, defaultValue
                /// applies.
                /// </summary>
                public override bool IsEnabled() {
                        return !PlayerPrefs.HasKey(GetKey())
                            ? defaultValue
                            : System.Convert.ToBoolean(PlayerPrefs.GetInt(GetKey()));
                }

                public override void SetValue(bool value) {
                        PlayerPrefs.SetInt(GetKey(), System.Convert.ToInt32(value));
                        // Save writes the preferences to disk now instead of leaving it for
                        // application quit.
                        PlayerPrefs.Save();

                        base.SetValue(value);
                }

                /// <summary>
                /// For "music" the key is "setting_music".
                /// </summary>
                private string GetKey() {
                        return string.Format("{0}_{1}", NAMESPACE, name);
                }
        }

        /// <summary>
        /// _value caches the last value seen, starting at false, so Changed fires only when a User
        /// update actually flips the setting.
        /// </summary>
        private class UserSetting : Settings {
                private bool _value;


                public UserSetting(string name, bool defaultValue) : base(name, defaultValue) {
                        models.User.Changed += UserChanged;
                }

                private void UserChanged(object sender, ChangedArgs<models.User> e) {
                        bool value = IsEnabled();

                        if (value != _value) {
                                _value = value;

                                if (Changed != null) {
                                        Changed(this, new SettingChangedEvent(this));
                                }
                        }
                }

                /// <summary>
                /// A name missing from Models.user.settings reads as false.
                /// </summary>
                public override bool IsEnabled () {
                        if (!Models.user.settings.ContainsKey(name)) {
                                return false;
                        }

                        return Models.user.settings[name];
                }

                public override void SetValue(bool value) {
                        if (Models.user.settings.ContainsKey(name)) {
                                Models.user.settings[name] = value;
                        } else {
                                Models.user.settings.Add(name, value);
                        }

                        // Caching before the request means a later User change carrying the same
                        // value raises no second event.
                        _value = value;

                        new ModifyUser(name, (value) ? "1" : "0").Run();

                        base.SetValue(value);
                }
        }

        /// <summary>
        /// Static initializers run in textual order, so instance must stay declared before the
        /// settings below, whose constructors write into it.
        /// </summary>
        public readonly static Dictionary<string, Settings> instance = new Dictionary<string, Settings>();
        public readonly static Settings MUSIC = new LocalSetting("music", true);
        public readonly static Settings SOUND = new LocalSetting("sound", true);
        public readonly static Settings BUILDING_LEVEL = new LocalSetting("buildingLevel", false);

        public readonly static Settings PUSH_MESSAGES = new UserSetting("pushMessages", true);
        public readonly static Settings FRIENDLIST = new UserSetting("friendlist", true);

        protected readonly string name;
        protected readonly bool defaultValue;

        public event System.EventHandler<SettingChangedEvent> Changed;

        public Settings(string name, bool defaultValue) {
                this.name = name;
                this.defaultValue = defaultValue;

                // A later setting with the same name replaces the earlier entry.
                instance[name] = this;
        }

        public override string ToString() {
                return name;
        }

        public abstract bool IsEnabled();
        public virtual void SetValue(bool value) {
                if (Changed != null) {
                        Changed(this, new SettingChangedEvent(this));
                }
        }

        /// <summary>
        /// Returns the new value: an enabled setting is set to false and false is returned.
        /// </summary>
        public bool ToogleValue() {
                bool toggledValue = !IsEnabled();
                SetValue(toggledValue);

                return toggledValue;
        }
}
}
