using System;
using System.Collections.Generic;
using drataVio.core;

namespace drataVio.models {
/// <summary>
/// Localized texts ("i18n") by key; cached in a file so a start can use the last download.
/// </summary>
public sealed class Localization {
        private const string FILE_NAME = "i18n.data";

        public int version;
        public Dictionary<string, string> texts = new Dictionary<string, string>();

        /// <summary>
        /// The cached copy, or an empty one (version 0) when no file exists yet.
        /// </summary>
        public static Localization TryReadFromFile() {
                return new FileSerializer<Localization>().Load(FILE_NAME) ?? new Localization();
        }

        public void SaveToFile() {
                new FileSerializer<Localization>().Save(FILE_NAME, this);
        }

        /// <summary>
        /// The text of key with each {name} replaced by its value, e.g. Get("hello", "name", "Bo")
        /// turns "Hi {name}" into "Hi Bo". A missing key gives the key itself.
        /// </summary>
        public string Get(string key, params object[] nameValuePairs) {
                string text;
                if (!texts.TryGetValue(key, out text)) return key;

                for (int i = 0; i + 1 < nameValuePairs.Length; i += 2) {
                        text = text.Replace("{" + nameValuePairs[i] + "}", Convert.ToString(nameValuePairs[i + 1]));
                }
                return text;
        }
}
}
