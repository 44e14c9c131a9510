/*
 * Acts as the hub for the game scene. Awake publishes the component through the static instance,
 * makes sure an App component exists and starts in-app billing. While enabled, it listens to User,
 * Group, Town and Map change events to toggle the PvP and group-war widgets and to queue tutorial
 * steps after UI initialization. The public Show and Toggle methods switch which of the town and
 * map root objects is active and set the heads-up display to match. Completed purchases are
 * forwarded to a server payment action that is chosen by billing platform.
 */
using System;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.payment;
using drataVio.tutorial;
using UnityEngine;
using drataVio.town;
using scene.ui;
using drataVio.map;
using prefabs;
using Unibill;
using Unibill.Impl;
using Newtonsoft.Json;
using drataVio.battle;
using scene.audio;

namespace scene
{
	public class GameController : MonoBehaviour 
    {
        /// <summary>
        /// Set in Awake. If several GameController objects wake, the last one to do so wins.
        /// </summary>
        public static GameController instance;

        public TownController town;
        public MapController map;
        public BattleController battle;

        public FeedbackController feedback;

        public GameObject pvpButton;
        public GameObject groupWarCountdown;
        public GameObject groupWarStandings;

        private void Awake()
        {
            instance = this;

            // Adds App to this same object only when no App instance has registered yet.
            if (App.instance == null) gameObject.AddComponent<App>();

            InitIAP();
        }

        private void OnEnable()
        {
            // These handlers are added on every enable and removed on disable.
            User.Changed += OnUserChanged;
            Group.Changed += OnGroupChanged;
            Town.Changed += OnTownChanged;
            Map.Changed += OnMapChanged;
        }

        private void OnDisable()
        {
            // Mirrors OnEnable, so a disabled controller stops reacting to model changes and
            // re-enabling it does not attach the handlers twice.
            User.Changed -= OnUserChanged;
            Group.Changed -= OnGroupChanged;
            Town.Changed -= OnTownChanged;
            Map.Changed -= OnMapChanged;
        }

        private void OnUserChanged(object sender, ChangedArgs<User> e)
        {
            // Each user change subscribes one more handler to UI initialization. That handler asks
            // for a name or login when the name is null or empty, and otherwise shows the welcome
            // tutorial step.
            UiController.InitializedEvent += () =>
            {
                if (string.IsNullOrEmpty(e.Now.name)) UiController.overlay.ShowFullscreen("nameOrLogin");
                else UiController.overlay.feedback.AddTutorialStep(Tutorial.WelcomeStep()).Show();
            };

            // Activates the PvP button once rank points are positive and hides it at exactly zero.
            // If the button is already active with positive points, or the points are negative, it
            // is left unchanged.
            if (!pvpButton.activeSelf && e.Now.rankPoints > 0) pvpButton.SetActive(true);
            else if (e.Now.rankPoints == 0) pvpButton.SetActive(false);
        }

        private void OnGroupChanged(object sender, ChangedArgs<Group> args)
        {
            // The countdown needs group membership plus either a scheduled next war or a pending
            // registration. The standings need membership plus a current war.
            groupWarCountdown.SetActive(Models.user.hasGroup && (Models.all.nextGroupWar != null || args.Now.groupWarRegistration != null));
            groupWarStandings.SetActive(Models.user.hasGroup && args.Now.groupWar != null);
        }

        void OnTownChanged(object sender, ChangedArgs<Town> args)
        {
            UiController.InitializedEvent += () =>
            {
                // The four steps are queued first, and Show is called only on the value returned
                // by the last add, so they appear together.
                UiController.overlay.feedback.AddTutorialStep(Tutorial.MainBuildingStep());
                UiController.overlay.feedback.AddTutorialStep(Tutorial.TrainingStep());
                UiController.overlay.feedback.AddTutorialStep(Tutorial.ChurchReadyStep());
                UiController.overlay.feedback.AddTutorialStep(Tutorial.EnergyStep()).Show();
            };
        }

        private void OnMapChanged(object sender, ChangedArgs<Map> args)
        {
            UiController.InitializedEvent += () =>
            {
                UiController.overlay.feedback
                    .AddTutorialStep(Tutorial.OutpostAvailableStep())
                    .Show();
            };
        }

        public void ToggleMap() {
            UiController.InitializedEvent += () =>
            {
                UiController.HandleAdvertising();
                SoundController.PlaySound(Sound.WINDOW_OPEN);
                // Branches on which root is active. From the town it hides the building menu and
                // opens the map. Otherwise it sets the town camera view and the main HUD before
                // the plain object swap.
                if (town.gameObject.activeSelf) {
                    // Hide building UI
                    UiController.headUpDisplay.HideBuildingMenu();
                    ShowMap();
                } else {
                    // Show town with first person camera as background
                    town.cameraController.SetView(CameraController.TOWN, false, null, false);
                    UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
                    ShowTownSimple();
                }
            };
        }

        /// <summary>
        /// With resetCamera, SetView receives a callback that runs the caller's delegate and then
        /// shows the main HUD. If animateCamera is false, the HUD is also shown right away instead
        /// of only through that callback. Without resetCamera, the HUD is shown at once and the
        /// camera is left as it was.
        /// </summary>
        public void ShowTown(bool resetCamera = true, bool animateCamera = true, ScreenFader.BlackFinishedDelegate blackFinishedDelegate = null) {
            map.gameObject.SetActive(false);
            town.gameObject.SetActive(true);
            if (resetCamera)
            {
                // Reset to town first person view
                town.cameraController.SetView(CameraController.TOWN, true, () =>
                {
                    if (blackFinishedDelegate != null) blackFinishedDelegate();
                    UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
                }, false);
                if (!animateCamera) UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
            } else {
                UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN);
            }
        }

        /// <summary>
        /// Only swaps which root object is active and leaves camera and HUD work to the caller, as
        /// ToggleMap does.
        /// </summary>
        public void ShowTownSimple() {
            map.gameObject.SetActive(false);
            town.gameObject.SetActive(true);
        }

        public void ShowMap() {
            // Three map tutorial steps are queued and shown together through the chained Show on
            // the last one.
            feedback.AddTutorialStep(Tutorial.MapStep());
            feedback.AddTutorialStep(Tutorial.VictoryStep());
            feedback.AddTutorialStep(Tutorial.MapRestartedStep()).Show();
            
            // The view values are combined with bitwise OR, so the main and map parts of the HUD
            // are requested in one call.
            UiController.headUpDisplay.Show(HeadUpDisplayController.View.MAIN | HeadUpDisplayController.View.MAP);
            town.gameObject.SetActive(false);
            map.gameObject.SetActive(true);
        }

        public void ShowPvPDetails()
        {
            // Requests a duel opponent. If the returned duel has an active battle, battle play
            // opens with a flag to return to the map. Otherwise the PvP details window is filled
            // with the duel.
            new GetDuelOpponent().Run(result =>
            {
                if (result.duel.IsBattleActive()) instance.GetBattleController().ShowBattlePlay(result.duel.GetActiveBattle().battleID, BattleReturnFlag.RETURN_TO_MAP);
                else
                {
                    Window.Show<PvPDetailsPage>("pvpDetails", wc => wc.UpdateData(result.duel));
                }
            });
        }

        private void InitIAP()
        {
            // The completion handler is attached before Initialise so it is already in place when
            // billing starts up.
            Unibiller.onPurchaseCompleteEvent += OnIAPComplete;
            Unibiller.Initialise();
        }

        private void OnIAPComplete(PurchaseEvent e)
        {
            // Each platform's receipt is reshaped for its own server action. Google Play JSON is
            // split into json and signature, Apple's receipt is sent unchanged, and Amazon JSON
            // yields a user id and a receipt id. Every action refreshes Payment when it returns a
            // model.
            switch (Unibiller.BillingPlatform)
            {
                case BillingPlatform.GooglePlay:
                    GooglePlayReceipt gpReceipt = JsonConvert.DeserializeObject<GooglePlayReceipt>(e.Receipt);
                    new PayGooglePayment(gpReceipt.json, gpReceipt.signature).Run(model => Payment.Refresh());
                    break;
                case BillingPlatform.AppleAppStore:
                    new PayApplePayment(e.Receipt).Run(model => Payment.Refresh());
                    break;
                case BillingPlatform.AmazonAppstore:
                    AmazonReceipt amzReceipt = JsonConvert.DeserializeObject<AmazonReceipt>(e.Receipt);
                    new PayAmazonPayment(amzReceipt.userId, amzReceipt.receiptId).Run(model => Payment.Refresh());
                    break;
                default:
                    // Any other billing platform throws, and the message names the unsupported
                    // value.
                    throw new ArgumentException("BillingPlatform not implemented:" + Unibiller.BillingPlatform);
            }
        }

		public void Logout()
		{
			// Starts the server logout action without a result callback.
			new LogoutUser().Run();
		}

        public void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// These getters expose the inspector-assigned controllers. ShowPvPDetails reaches the
        /// battle controller through the static instance.
        /// </summary>
        public TownController GetTownController()
        {
            return town;
        }

        public MapController GetMapController()
        {
            return map;
        }

        public BattleController GetBattleController()
        {
            return battle;
        }
    }
}
