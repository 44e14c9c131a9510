/*
 * Base class for a server action with a typed result. Subclasses queue form fields in their
 * constructors. Run disables any attached button, stamps the send time and passes the action to
 * App.instance.SendRequest, and GetForm builds the request body. Completion arrives through
 * OnHttpError, OnJsonError, OnError or OnSuccess, and each of these re-enables the button.
 * OnResponse estimates the server clock offset, stores and announces the returned models,
 * reschedules the shared auto-refresh timer and then fires server events; subclass hooks and
 * caller delegates run after it, so they see the updated models.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BestHTTP;
using BestHTTP.Forms;
using drataVio.core.serverEvent;
using drataVio.map;
using drataVio.models;
using drataVio.models.profiles;
using scene.ui;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace drataVio.core.actions {
    public abstract class AbstractUpdate<T> : AbstractUpdate, RequestAction<T> where T : Result {
        /// <summary>
        /// Optional caller callbacks that receive the parsed result. An action holds at most one of
        /// each, because SetOnSuccess and SetOnError throw when one is already set.
        /// </summary>
        public delegate void OnErrorDelegate(T result);

        public delegate void OnSuccessDelegate(T result);

        /// <summary>
        /// Fallback handler used when a subclass passes none. Static fields of a generic class
        /// exist once per closed type, so every action with the same T shares this instance.
        /// </summary>
        private static readonly AbstractErrorHandler<T> DEFAULT_ERROR_HANDLER = new LogErrorHandler<T>();
        /// <summary>
        /// serverIn and serverOut in results are counted in seconds from this UTC instant.
        /// </summary>
        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly AbstractErrorHandler<T> _errorHandler;
        private readonly string _name;
        private readonly SerializationBinder _binder;
        /// <summary>
        /// Collects both the subclass's fields and the standard fields that GetForm appends;
        /// GetForm copies it into a new form object.
        /// </summary>
        private readonly HTTPFormBase _additionalFields;
        /// <summary>
        /// Set by Run just before sending and read by OnResponse to measure the round trip.
        /// </summary>
        private DateTime _clientOut;
        private OnSuccessDelegate _successDelegate;
        private OnErrorDelegate _errorDelegate;
        /// <summary>
        /// Optional controls that are made non-interactive while the request is in flight; both
        /// kinds can be attached at once.
        /// </summary>
        private Button _button;
        private prefabs.UpgradeButton2 _upgradeButton2;

        /// <summary>
        /// A null or empty name throws, because the name is sent as the "action" field of every
        /// request.
        /// </summary>
        protected AbstractUpdate(string name, AbstractErrorHandler<T> errorHandler = null,
            Dictionary<string, Type> additionalMappings = null) {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("name = " + name);

            _errorHandler = errorHandler ?? DEFAULT_ERROR_HANDLER;
            SerializationBinder binder;
            // Without extra mappings the inherited default binder is shared. Otherwise each
            // default mapping is written into the caller's dictionary, replacing any caller entry
            // with the same key, and a new Binder is built over it.
            if (additionalMappings == null) {
                binder = DEFAULT_BINDER;
            } else {
                foreach (var kvp in DEFAULT_MAPPINGS) {
                    additionalMappings[kvp.Key] = kvp.Value;
                }
                binder = new Binder(additionalMappings);
            }
            _name = name;
            _binder = binder;
            _additionalFields = new HTTPFormBase();
        }

        public SerializationBinder GetBinder() {
            return _binder;
        }

        /// <summary>
        /// Appends the action name, the version of each cached model and the two-letter language
        /// code. For example, a null Models.town sends "t" as "-1", and a town at version 12 sends
        /// "12". The "w" field is always -1.
        /// </summary>
        public HTTPFormBase GetForm() {
            AddField("action", _name);
            AddField("i", Models.i18n == null ? -1 : Models.i18n.version);
            AddField("c", Models.con == null ? -1 : Models.con.version);
            AddField("a", Models.all == null ? -1 : Models.all.version);
            AddField("u", Models.user == null ? -1 : Models.user.version);
            AddField("t", Models.town == null ? -1 : Models.town.version);
            AddField("m", Models.map == null ? -1 : Models.map.version);
            AddField("g", Models.group == null ? -1 : Models.group.version);
            AddField("w", -1);
            AddField("lang", App.Locale.TwoLetterISOLanguageName);

            HTTPFormBase form;
            // Binary data added through AddBinaryData needs a multipart body; all other requests
            // use URL encoding.
            if (_additionalFields.HasBinary) {
                form = new HTTPMultiPartForm();
            } else {
                form = new HTTPUrlEncodedForm();
            }

            form.CopyFrom(_additionalFields);
            return form;
        }

        /// <summary>
        /// The button is re-enabled before the handler runs, so it stays usable even if the handler
        /// throws.
        /// </summary>
        public void OnHttpError(HTTPRequest request, HTTPResponse response) {
            EnableButton();
            _errorHandler.OnHttpError(request, response);
        }

        public void OnJsonError(Exception exception) {
            EnableButton();
            _errorHandler.OnJsonError(exception);
        }

        /// <summary>
        /// Error path order: response processing only when wares are present, then the error
        /// handler, the subclass hook, the caller delegate, and finally the feedback overlay.
        /// </summary>
        public void OnError(Response<T> response) {
            EnableButton();
            // Only an error response that carries wares goes through OnResponse (clock sync, model
            // update, refresh timer, events).
            if (response.wares != null) {
                OnResponse(response);
            }
            _errorHandler.OnError(response);
            OnError(response.result);
            if (_errorDelegate != null) {
                _errorDelegate(response.result);
            }
            if (UiController.overlay != null) {
                UiController.overlay.feedback.Show();
            }
        }

        /// <summary>
        /// OnResponse runs before the hook and the delegate, so both read models already updated by
        /// this response.
        /// </summary>
        public void OnSuccess(Response<T> response) {
            EnableButton();
            OnResponse(response);
            OnSuccess(response.result);
            if (_successDelegate != null) {
                _successDelegate(response.result);
            }
            if (UiController.overlay != null) {
                UiController.overlay.feedback.Show();
            }
        }

        /// <summary>
        /// Works in two passes. The first stores every model present in the response and keeps what
        /// SetData returns. The second passes that value with the new data to MaybeFireChanged, so
        /// a listener of any model already finds all of the response's models stored.
        /// </summary>
        private static void UpdateModels(Response<T> response) {
            All _all = null;
            Constants _con = null;
            Localization _i18n = null;
            User _user = null;
            Town _town = null;
            Map _map = null;
            Group _group = null;
            Wares _wares = null;

            // A model absent from the response stays untouched and fires nothing.
            if (response.all != null) {
                _all = ChangeEventSource<All>.SetData(response.all);
            }
            if (response.con != null) {
                _con = ChangeEventSource<Constants>.SetData(response.con);
            }
            if (response.i18n != null) {
                _i18n = ChangeEventSource<Localization>.SetData(response.i18n);
            }
            if (response.user != null) {
                _user = ChangeEventSource<User>.SetData(response.user);
            }
            if (response.town != null) {
                _town = ChangeEventSource<Town>.SetData(response.town);
            }
            if (response.map != null) {
                _map = ChangeEventSource<Map>.SetData(response.map);
            }
            if (response.group != null) {
                _group = ChangeEventSource<Group>.SetData(response.group);
            }
            if (response.wares != null) {
                _wares = ChangeEventSource<Wares>.SetData(response.wares);
            }

            // Order is important here. We want to make sure that if 'All' gets
            // updated, your local 'Town' model contains the already updated
            // versions of other models
            if (response.all != null) {
                ChangeEventSource<All>.MaybeFireChanged(_all, response.all);
            }

            // Please make sure that these are in the correct order
            if (response.i18n != null) {
                ChangeEventSource<Localization>.MaybeFireChanged(_i18n, response.i18n);
            }
            if (response.con != null) {
                ChangeEventSource<Constants>.MaybeFireChanged(_con, response.con);
            }

            if (response.user != null) {
                ChangeEventSource<User>.MaybeFireChanged(_user, response.user);
            }

            if (response.town != null) {
                ChangeEventSource<Town>.MaybeFireChanged(_town, response.town);
            }

            if (response.map != null) {
                ChangeEventSource<Map>.MaybeFireChanged(_map, response.map);
            }

            if (response.group != null) {
                ChangeEventSource<Group>.MaybeFireChanged(_group, response.group);
            }

            if (response.wares != null) {
                ChangeEventSource<Wares>.MaybeFireChanged(_wares, response.wares);
            }
        }

        /// <summary>
        /// Round-trip clock sync. Example: the client sends at 10:00:00.000 and receives at
        /// 10:00:00.600, and the server spends 200 ms between serverIn and serverOut. One-way time
        /// is (600 − 200) / 2 = 200 ms, so the estimated server time at receipt is serverOut + 200
        /// ms.
        /// </summary>
        private void OnResponse(Response<T> response) {
            var clientOut = _clientOut; //2.1
            var clientIn = DateTime.UtcNow; //2.4
            var serverIn = EPOCH.AddSeconds(response.result.serverIn); //1.1
            var serverOut = EPOCH.AddSeconds(response.result.serverOut); //2.2
            var timeInAir = (clientIn - clientOut - (serverOut - serverIn)).TotalMilliseconds*0.5;

            //2.3 = server+(clientDelta-serverDelta)/2, this assumes that flight time 2.2->2.3 == 2.3->2.4
            TimeSpan delta = (serverOut.AddMilliseconds(timeInAir) - clientIn);
            // A positive delta means the server clock is ahead of the client. It is stored before
            // the refresh time below is computed from App.ServerNow.
            App.serverTimeDelta = delta;

            // this is necessary if a request finished after a (well handled) change to server model has been applied
            // ReSharper disable ImplicitlyCapturedClosureParameter
            UpdateModels(response);
            // ReSharper restore ImplicitlyCapturedClosureParameter

            if (response.result.isBlocked) {
                // The blocked screen is queued on UI initialization instead of being shown here.
                UiController.InitializedEvent += () => UiController.overlay.ShowFullscreen("userBlocked");
            }

            // Group war players get one of two other intervals, chosen by whether the map is
            // visible. Models.group must be loaded whenever the user has a group.
            TimeSpan delay = App.REQUEST_AUTO_REFRESH_MINUTES;
            if (Models.user != null && Models.user.hasGroup && Models.group.groupWar != null) {
                if (MapController.visible) {
                    delay = App.REQUEST_AUTO_REFRESH_MINUTES_GROUPWAR_MAP;
                } else {
                    delay = App.REQUEST_AUTO_REFRESH_MINUTES_GROUPWAR;
                }
            }
            // Starts at now plus the interval and moves earlier to the soonest deadline among town
            // queue entries, active battles, transports that have an end time, and user duration
            // items. Models.town, Models.map and Models.user must be loaded here.
            DateTime randomDelay = App.ServerNow.Add(delay);
            // ReSharper disable ForCanBeConvertedToForeach
            foreach (var entry in Models.town.next.Values) {
                if (entry.dtEnd < randomDelay) {
                    randomDelay = entry.dtEnd;
                }
            }
            // ReSharper restore ForCanBeConvertedToForeach
            foreach (Map.ActiveBattle activeBattle in Models.map.activeBattles.Values) {
                if (activeBattle.dtEnd < randomDelay) {
                    randomDelay = activeBattle.dtEnd;
                }
            }
            foreach (KeyValuePair<string, Map.Transport> entry in Models.map.transports) {
                if (entry.Value.dtEnd.HasValue && entry.Value.dtEnd.Value < randomDelay) {
                    randomDelay = entry.Value.dtEnd.Value;
                }
            }
            foreach (KeyValuePair<string, DateTime> entry in Models.user.durationItems) {
                if (entry.Value < randomDelay) {
                    randomDelay = entry.Value;
                }
            }

            // Only one refresh timer is kept pending; each response replaces the previous one.
            if (App.refreshTimer != null) {
                TimerController.DeregisterTimer(App.refreshTimer);
            }
            // A refresh response never schedules the next refresh less than 5 seconds ahead, so a
            // deadline already in the past cannot make refreshes run back to back.
            if (_name == "refresh") {
                var minDate = App.ServerNow.AddSeconds(5);
                randomDelay = (randomDelay <= minDate) ? minDate : randomDelay;
            }
            // The timer builds a new Refresh action when it fires, because an action instance
            // carries single-use state.
            App.refreshTimer = TimerController.RegisterTimer(
                    randomDelay,
                    () => new Refresh().Run());

            // have to fire events last
            if (response.events != null) {
                // Events fire after models and the timer are updated, so handlers see the final
                // state.
                foreach (IServerEvent serverEvent in response.events) {
                    serverEvent.Fire();
                }
            }
        }

        /// <summary>
        /// Empty hooks that subclasses override; they run after models are updated and before the
        /// caller's delegate.
        /// </summary>
        protected virtual void OnError(T result) {
        }

        protected virtual void OnSuccess(T result) {
        }

        protected void AddField(string fieldName, string value) {
            _additionalFields.AddField(fieldName, value);
        }

        /// <summary>
        /// int arguments also land here through implicit conversion to double; 42 is sent as "42".
        /// </summary>
        protected void AddField(string fieldName, double value) {
            _additionalFields.AddField(fieldName, value.ToString());
        }

        /// <summary>
        /// Adding any binary field makes GetForm switch to a multipart body.
        /// </summary>
        protected void AddBinaryData(string fieldName, byte[] content, string fileName = null, string mimeType = null) {
            _additionalFields.AddBinaryData(fieldName, content, fileName, mimeType);
        }

        public AbstractUpdate<T> SetOnSuccess(OnSuccessDelegate successDelegate) {
            if (_successDelegate != null) throw new InvalidOperationException("successDelegate already set");
            _successDelegate = successDelegate;
            return this;
        }

        public AbstractUpdate<T> SetOnError(OnErrorDelegate errorDelegate) {
            if (_errorDelegate != null) throw new InvalidOperationException("errorDelegate already set");
            _errorDelegate = errorDelegate;
            return this;
        }
        
        /// <summary>
        /// Both overloads return this, so they chain with SetOnSuccess/SetOnError before Run.
        /// </summary>
        public AbstractUpdate<T> SetButton(Button button) {
            _button = button;
            return this;
        }

        public AbstractUpdate<T> SetButton(prefabs.UpgradeButton2 upgradeButton2) {
            _upgradeButton2 = upgradeButton2;
            return this;
        }
        
        /// <summary>
        /// The timestamp must be taken before sending, because OnResponse measures the round trip
        /// from it.
        /// </summary>
        public void Run() {
            DisableButton();
            _clientOut = DateTime.UtcNow; //2.1
            App.instance.SendRequest(this);
        }

        /// <summary>
        /// Throws if a success delegate was already set through SetOnSuccess.
        /// </summary>
        public void Run(OnSuccessDelegate successDelegate) {
            SetOnSuccess(successDelegate).Run();
        }

        public void Run(OnSuccessDelegate successDelegate, OnErrorDelegate errorDelegate) {
            SetOnSuccess(successDelegate).SetOnError(errorDelegate).Run();
        }
        
        private void DisableButton() {
            if (_button != null) {
                _button.interactable = false;
            }
            if (_upgradeButton2 != null) {
                _upgradeButton2.interactable = false;
            }
        }

        private void EnableButton() {
            if (_button != null) {
                _button.interactable = true;
            }
            if (_upgradeButton2 != null) {
                _upgradeButton2.interactable = true;
            }
        }
    }
}
