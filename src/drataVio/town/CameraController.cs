/*
 * Moves the town camera between preset views, either by snapping at once or through an animation
 * coroutine that runs on GameController while the screen fader plays. In a changeable view, a
 * one-finger drag pans over the ground plane and a two-finger pinch zooms by field of view around
 * the pinch centre. Both kinds of input go through SetPositionClamped, which keeps the viewport's
 * ground footprint inside the bounding box. OnCameraReady handlers wait while an animation runs
 * and fire once when it ends. _currentState points at the shared static preset, so a pinch zoom is
 * written into that preset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using drataVio.models;
using scene;
using scene.ui;
using UnityEngine;

namespace drataVio.town {
	public class CameraController : MonoBehaviour {
		
		/// <summary>
		/// Bounds, in degrees, that a pinch zoom clamps the field of view to; CheckBoundaries also
		/// uses the maximum.
		/// </summary>
		public const float MAX_FIELD_OF_VIEW = 13f;
		public const float MIN_FIELD_OF_VIEW = 4f;
		/// <summary>
		/// TownController removes this layer from the culling mask while visiting another town and
		/// restores it afterwards.
		/// </summary>
		public const string IGNORE_DURING_VISIT_LAYER = "ignoreDuringVisit";
		
		/// <summary>
		/// Local-position limits, used only by CheckBoundaries, which widens them as the view zooms
		/// in.
		/// </summary>
		private const float MIN_X = -1.5f;
		private const float MAX_X = 1f;
		private const float MIN_Y = -0.3f;
		private const float MAX_Y = 0.5f;
		
		/// <summary>
		/// The final bool marks whether input may pan and zoom: the town view allows it, the battle
		/// view does not.
		/// </summary>
		public static readonly CameraView TOWN = new CameraView(new Vector3(10.61f, 11.53f, -15.28f), Quaternion.Euler(32.71193f, 326.4115f, 0.0009613037f), 12f, true);
		public static readonly CameraView BATTLE = new CameraView(new Vector3(14.56f, 12.2f, -15f), Quaternion.Euler(33.2f, 317.1002f, 0f), 6f, false);
		
		public Camera camera;
		public ScreenFader screenFader;
		public BoxCollider boundingBox;
		
		/// <summary>
		/// Horizontal plane through the origin; every touch and viewport ray is intersected with it
		/// to find ground points.
		/// </summary>
		private readonly Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);
		protected OnCameraReadyDelegate _onCameraReady;
		
		/// <summary>
		/// SetView compares this by reference, so only switching to a different preset object
		/// triggers a change.
		/// </summary>
		private CameraView _currentState = TOWN;
		
		/// <summary>
		/// Pinch state is captured when the second finger touches down, and _zoomed blocks
		/// one-finger panning until the first finger lifts.
		/// </summary>
		private Vector2 _zoomStartTouchPoint0;
		private Vector2 _zoomStartTouchPoint1;
		private float _zoomStartFieldOfView;
		private float _zoomStartSqrDistance;
		private Vector2 _zoomCenter;
		private bool _zoomed;
		
		/// <summary>
		/// True while AnimateStateChange runs; it blocks input and makes new OnCameraReady handlers
		/// wait.
		/// </summary>
		private bool _animationRunning;
		private Coroutine _animation;
		
		private Vector3 _startMovePosition;
		/// <summary>
		/// Set in Start as a plane through the camera, perpendicular to its centre view ray;
		/// SetPositionClamped projects corrected positions back onto it.
		/// </summary>
		private Plane _cameraPlane;
		
		/// <summary>
		/// A camera target made of position, rotation and field of view, plus whether the player
		/// may change it.
		/// </summary>
		public class CameraView {
			
			public Vector3 position;
			public Quaternion rotation;
			public float fieldOfView;
			public bool changeable { get; private set; }

			public CameraView(Vector3 position, Quaternion rotation, float fieldOfView, bool changeable) {
				
				this.position = position;
				this.rotation = rotation;
				this.fieldOfView = fieldOfView;
				this.changeable = changeable;
				
			}
			
		}

		public event OnCameraReadyDelegate OnCameraReady {
			
			// A handler added while no animation runs is called at once and not kept; one added
			// during an animation waits and is removed after it fires.
			add {
				
				if (_animationRunning)
					_onCameraReady += value;
				else
					value(this);
				
			}
			
			remove {
				
				_onCameraReady -= value;
				
			}
			
		}

		/// <summary>
		/// An equal view only invokes the callback. Otherwise own coroutines stop, the new view is
		/// stored, and the camera either animates toward it or jumps there immediately.
		/// </summary>
		public void SetView(CameraView state, bool animated = true, ScreenFader.BlackFinishedDelegate blackFinishedDelegate = null, bool skipBlackFade = false) {

			if (_currentState == state) {
				
				if (blackFinishedDelegate != null) blackFinishedDelegate();
				return;
				
			}
			
			StopAllCoroutines();
			
			_animationRunning = false;

			_currentState = state;
			
			if (animated) {

				screenFader.StartAnimation(blackFinishedDelegate, skipBlackFade);
				// Runs on GameController rather than on this component, so StopAllCoroutines here
				// does not halt it: a running one is stopped by its handle.
				if (_animation != null)
					GameController.instance.StopCoroutine(_animation);
				// StartCoroutine runs the coroutine up to its first yield immediately, so
				// _animationRunning is true again before SetView returns.
				_animation = GameController.instance.StartCoroutine(AnimateStateChange());
			
			} else {
				
				transform.position = state.position;
				transform.rotation = state.rotation;
				camera.fieldOfView = state.fieldOfView;
			
			}

		}

		public void IgnoreLayer(string layerToIgnore) {
			
			// Clears this layer's bit so the camera stops rendering it; UnignoreLayer sets the bit
			// again.
			camera.cullingMask &= ~(1 << LayerMask.NameToLayer(layerToIgnore));
			
		}

		public void UnignoreLayer(string layerToShow) {
			
			camera.cullingMask |= 1 << LayerMask.NameToLayer(layerToShow);
			
		}

		private void Start() {
			
			// Uses the camera's position at startup as the plane's anchor.
			var ray = camera.ViewportPointToRay(new Vector2(0.5f, 0.5f));
			_cameraPlane = new Plane(ray.direction, transform.position);
			
		}

		private IEnumerator AnimateStateChange() {

			_animationRunning = true;

			var progress = 0f;
			var startRotation = transform.rotation;
			var startPosition = camera.transform.position;
			var startFieldOfView = camera.fieldOfView;
			
			while (progress < 1) {
				
				// Progress grows by deltaTime each frame, so a transition takes about one second
				// (about 60 frames at 60 fps); Mathf.Min makes the last frame land exactly on the
				// target.
				progress = Mathf.Min(1, progress + 1 * Time.deltaTime);
				
				transform.rotation = Quaternion.Slerp(startRotation, _currentState.rotation, progress);
				transform.position = Vector3.Lerp(startPosition, _currentState.position, progress);
				camera.fieldOfView = Mathf.Lerp(startFieldOfView, _currentState.fieldOfView, progress);
				
				yield return null;
				
			}

			_animationRunning = false;

			// Handlers fire once, and each is then removed through the event's remove accessor so
			// it does not fire again after the next animation.
			if (_onCameraReady != null) {

				_onCameraReady(this);
				
				foreach (OnCameraReadyDelegate d in _onCameraReady.GetInvocationList())
					OnCameraReady -= d;

			}
		
		}
		
		private void Update() {
			
			// No panning or zooming happens in fixed views or during a transition.
			if (!_currentState.changeable || _animationRunning) return;

			// A single touch pans only when no pinch is active and the touch is not over UI.
			if (Input.touchCount == 1 && !_zoomed && !Utilities.IsPointerOverUIObject()) {
				
				var touch = Input.GetTouch(0);

				if (touch.phase == TouchPhase.Began) {
					
					// The ground point under the finger when the touch starts.
					_startMovePosition = _groundPlane.GetIntersection(camera.ScreenPointToRay(touch.position));
					
				} else if (touch.phase == TouchPhase.Moved) {
				
					var position = _groundPlane.GetIntersection(camera.ScreenPointToRay(touch.position));
					// Moves the camera by the gap between the start ground point and the current
					// one, so the same ground stays under the finger. For example, a start hit at
					// x=5 and a current hit at x=4 move the camera +1 in x.
					SetPositionClamped(transform.position + _startMovePosition - position);
				
				}
				
			} else if (Input.touchCount == 2) {
				
				// The second finger touching down starts a pinch and records both points, the
				// field of view, the squared spread and the midpoint.
				var touch = Input.GetTouch(1);
				if (touch.phase == TouchPhase.Began) {
					
					_zoomed = true;
					
					_zoomStartTouchPoint0 = Input.GetTouch(0).position;
					_zoomStartTouchPoint1 = Input.GetTouch(1).position;
					
					_zoomStartFieldOfView = camera.fieldOfView;
					_zoomStartSqrDistance = (_zoomStartTouchPoint0 - _zoomStartTouchPoint1).sqrMagnitude;
					// Midpoint of the two touches; for example (100,200) and (300,400) give
					// (200,300).
					_zoomCenter = _zoomStartTouchPoint0 + (_zoomStartTouchPoint1 - _zoomStartTouchPoint0) / 2f;
					
				} else if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved) {
					
					// Ground point under the pinch centre before the zoom; comparing it with
					// position2 afterwards gives the shift that keeps that point fixed on screen.
					var position1 = _groundPlane.GetIntersection(camera.ScreenPointToRay(_zoomCenter));
					
					var touchPoint0 = Input.GetTouch(0).position;
					var touchPoint1 = Input.GetTouch(1).position;

					// The floor prevents division by zero when both fingers sit on the same pixel.
					var sqrDistance = Mathf.Max((touchPoint0 - touchPoint1).sqrMagnitude, 0.001f);
					
					// Ratio of the starting spread to the current one. Spreading from 200 to 400
					// pixels gives 0.5, which turns a field of view of 12 into 6 (zoom in).
					var distance = Mathf.Sqrt(_zoomStartSqrDistance / sqrDistance);
					
					// Set new field of view
					camera.fieldOfView = _currentState.fieldOfView = Mathf.Clamp(_zoomStartFieldOfView * distance, MIN_FIELD_OF_VIEW, MAX_FIELD_OF_VIEW);
					
					var position2 = _groundPlane.GetIntersection(camera.ScreenPointToRay(_zoomCenter));
					
					// Set new position that centerzoom on zoom touch center
					transform.position = transform.position + (position1 - position2);
					SetPositionClamped(transform.position);

				}
				
			}
			
			// The pinch ends only when touch 0 ends; if the other finger lifts first, panning
			// stays blocked.
			if (_zoomed && Input.touchCount >= 1) {
				
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
					_zoomed = false;
				
			}
			
		}
		
		/// <summary>
		/// Sets the position, then casts rays through the viewport's bottom-left, top-right,
		/// top-left and bottom-right corners onto the ground. For each edge past the bounding box,
		/// it shifts the centre ground hit back by the overshoot; for example, bl.z = -12 with
		/// min.z = -10 adds 2 to centerHit.z.
		/// </summary>
		private void SetPositionClamped(Vector3 pos) {
			
			transform.position = pos;
			
			var bl = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.zero));
			var tr = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.one));
			var t = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.up));
			var r = _groundPlane.GetIntersection(camera.ViewportPointToRay(Vector2.right));

			var centerRay = camera.ViewportPointToRay(new Vector2(0.5f, 0.5f));
			var centerHit = _groundPlane.GetIntersection(centerRay);
			
			Bounds camBounds = boundingBox.bounds;
			
			bool moveCamera = false;
			
			if (bl.z < camBounds.min.z) {
				
				centerHit.z -= bl.z - camBounds.min.z;
				moveCamera = true;
				
			}
			
			if (t.x < camBounds.min.x) {
				
				centerHit.x -= t.x - camBounds.min.x;
				moveCamera = true;
			
			}
			
			if (tr.z > camBounds.max.z) {
				
				centerHit.z -= tr.z - camBounds.max.z;
				moveCamera = true;
				
			}
			
			if (r.x > camBounds.max.x) {
				
				centerHit.x -= r.x - camBounds.max.x;
				moveCamera = true;
				
			}
			
			if (!moveCamera) {
				
				// Both exits zero the local z, so the camera stays on its parent's z=0 plane.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
				return;
				
			}
			
			// Casts the reversed centre ray from the corrected ground point back onto the camera
			// plane, which gives the camera position that looks at that point.
			centerRay.direction = -centerRay.direction;
			centerRay.origin = centerHit;
			var target = _cameraPlane.GetIntersection(centerRay);

			transform.position = target;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
			
		}

		/// <summary>
		/// The allowed local range grows as the field of view shrinks: at 13 the factor is 0 and x
		/// stays in [-1.5, 1]; at 6.5 the factor is 1 and x stays in [-2.5, 2]. The result is
		/// written back into the current view.
		/// </summary>
		private void CheckBoundaries() {

			float xyFactor = MAX_FIELD_OF_VIEW / camera.fieldOfView - 1;
			
			transform.localPosition = new Vector3(
				Mathf.Clamp(transform.localPosition.x, MIN_X - xyFactor, MAX_X + xyFactor),
				Mathf.Clamp(transform.localPosition.y, MIN_Y - xyFactor, MAX_Y + xyFactor),
				0);
			
			_currentState.position = transform.position;
			
		}
		
		/// <summary>
		/// Receives the camera whose view has settled.
		/// </summary>
		public delegate void OnCameraReadyDelegate(CameraController camera);
		
	}
}
