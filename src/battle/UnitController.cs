/*
 * Moves, turns and animates one battle unit and keeps its overhead UI, clan patch material and
 * sounds in step. SetData must come first, since later calls read the slot, model and sound flag
 * it stores. A move starts in RunToPosition and is finished by Update, which calls
 * ProcessDestinationReached to clear the flags and raise OnDestinationReached. Shooting is a
 * handshake with the shoot state behaviour: ShootAt stores an end time and a callback, the
 * behaviour reads GetEndShootingTime and later calls ShootAnimationEnd, which clears the shooting
 * flag and runs the callback. Every flag change goes through UpdateAnimator so the animator bools
 * and the run sound follow it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using drataVio.battle;
using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using static drataVio.models.Constants;
using scene.ui;
using scene;

namespace battle {

	public class UnitController : MonoBehaviour {
		
		public GameObject shadow;
		public GameObject uiContainer;
		public Animator animator;
		public NavMeshAgent navMeshAgent;
		public AudioSource shootingAudioSource;
		public AudioSource runAudioSource;
		public AudioSource deadAudioSource;
		public SkinnedMeshRenderer meshRenderer;

		private Camera _camera;
		private UnitUiController _ui;
		private bool _animationSound = false;
		
		private float _endShootTime;
        /// <summary>
        /// Callback from the latest ShootAt; ShootAnimationEnd runs it and then nulls it, so each
        /// stored callback fires at most once.
        /// </summary>
        private EndShooting _endShootingDelegate;

        public readonly int ANIMATOR_DEAD = Animator.StringToHash("dead");
		public readonly int ANIMATOR_SHOOTING = Animator.StringToHash("shooting");
		public readonly int ANIMATOR_RUNNING = Animator.StringToHash("running");

		/// <summary>
		/// Extra distance past stoppingDistance at which the running animation ends early.
		/// </summary>
		private const float STOP_RUNNING_OFFSET = 0.2f;
        /// <summary>
        /// Progress per second for RotateCoroutine: a full turn takes 1 / 0.6 ≈ 1.67 s.
        /// </summary>
        private static readonly float ROTATION_SPEED = 0.6f;
		
		/// <summary>
		/// ShootAt looks up this table and shootLoopTime with the same type, so both need the same
		/// keys.
		/// </summary>
		public static readonly Dictionary<string, float> lastShootTime = new Dictionary<string, float>(){
			{"assault", 1.11f},
			{"engineer", 0.01f},
			{"recon", 0.2f},
			{"specops", 1.05f},
			{"support", 0.21f},
			{"trooper", 1.17f},
		};
		
		public static readonly Dictionary<string, float> shootLoopTime = new Dictionary<string, float>(){
			{"assault", 2.1f},
			{"engineer", 1.04f},
			{"recon", 1.14f},
			{"specops", 2.10f},
			{"support", 1.15f},
			{"trooper", 2.15f}
		};

		public delegate void DestinationReached(UnitController unit);
		
		public delegate void EndShooting();

        public event DestinationReached OnDestinationReached;

		public PositionController position { get; private set; }
		public BattleUnitModel model { get; private set; }
		public UnitUiController ui { get { return _ui; } private set { _ui = value; } }
		public bool rotating { get; private set; }
		public bool running { get; private set; }
		public bool stopping { get; private set; }
		public bool shooting { get; private set; }
		public bool dead { get; private set; }

		/// <summary>
		/// Call once per unit: each call adds another AmountChanged and Settings.SOUND.Changed
		/// handler; the sound one is removed when the unit is destroyed.
		/// </summary>
		public void SetData(PositionController position, BattleUnitModel model) {
			this.position = position;
			this.model = model;
			UpdateAnimator();

			// At zero all motion flags are cleared before UpdateAnimator, so dead is never shown
			// together with running or shooting.
			model.AmountChanged += delegate(object sender, BattleUnitModel.BattleUnitModelAmountEvent e) {
				if(e.newAmount == 0) {
					dead = true;
					running = false;
					shooting = false;
					rotating = false;
					stopping = false;
					UpdateAnimator();
					navMeshAgent.ResetPath();
				}
			};

            _animationSound = Settings.SOUND.IsEnabled();
            Settings.SOUND.Changed += OnSoundChanged;
		}

		private void OnSoundChanged(object sender, Settings.SettingChangedEvent e) {
			_animationSound = e.setting.IsEnabled();
		}

		/// <summary>
		/// Settings.SOUND is reached statically, so the handler is detached together with the unit.
		/// </summary>
		private void OnDestroy() {
			Settings.SOUND.Changed -= OnSoundChanged;
		}

		public void ChangePosition(PositionController position, bool runToNewPosition = true) {
			this.position = position;
			if(runToNewPosition) {
				RunToPosition(this.position.transform.position);
			}
		}

		public void RunToCurrentPosition() {
			RunToPosition(position.transform.position);
		}

		public bool IsOnTargetPosition() {
			return Vector3.Distance(transform.position, position.transform.position) <= navMeshAgent.stoppingDistance;
		}

		public void SetRotationToTargetPosition() {
			var target = position.transform.position - transform.position;
			transform.rotation = Quaternion.LookRotation(target);
		}

		public UnitUiController SetDisplayUi(UnitUiController uiPrefab) {
			if(_ui != null) {
				Destroy(_ui.gameObject);
			}
			return _ui = uiContainer.AddInstance<UnitUiController>(uiPrefab.gameObject, false);
		}

		public void SetClanPatch(Texture2D texture) {
			var index = Array.FindIndex(meshRenderer.materials, (e) => e.name == "CLANpatch (Instance)");
			if(index == -1) {
				return;
			}

			var material = meshRenderer.materials[index];

			// Without a texture the patch switches to a colour-only shader with grey at zero
			// alpha.
			if(texture == null) {
				material.shader = Shader.Find("Unlit/Transparent Color");
				material.mainTexture = null;
				material.color = new Color32(0xCC, 0xCC, 0xCC, 0x0);
			} else {
				material.shader = Shader.Find("Unlit/Transparent");
				material.mainTexture = texture;
			}

			meshRenderer.materials[index] = material;
		}
		
		public void RotateUiToCamera(Camera camera) {
			_camera = camera;
			UpdateUiRotation();
		}
		
		/// <summary>
		/// LookAt toward a point one unit along the camera's back direction turns the container's
		/// forward opposite the camera's forward, with the camera's up as its up.
		/// </summary>
		private void UpdateUiRotation() {
			if(_camera) {
				var start = uiContainer.transform.position + _camera.transform.rotation * Vector3.back;
				var up = _camera.transform.rotation * Vector3.up;
				uiContainer.transform.LookAt(start, up);
			}
		}

		public void SetWorldPosition(Vector3 pos) {
			navMeshAgent.Warp(pos);
		}
		
		/// <summary>
		/// Targets inside stoppingDistance are ignored and running is not set, so no
		/// OnDestinationReached follows such a call.
		/// </summary>
		public void RunToPosition(Vector3 pos) {
			if(Vector3.Distance(pos, transform.position) <= navMeshAgent.stoppingDistance) {
				return;
			}
			navMeshAgent.SetDestination(pos);

			running = true;
			stopping = false;
			UpdateAnimator();
		}
		
		public void SetRotation(Quaternion q) {
			StartCoroutine(RotateCoroutine(q));
		}
		
		/// <summary>
		/// Runs only when iterated as a coroutine; it first waits until ShootAnimationEnd has ended
		/// any earlier shot.
		/// </summary>
		public IEnumerator ShootAt(UnitController unit, float shootTime, EndShooting endShooting) {
			while(shooting) {
				yield return 0;
			}
			
			StartCoroutine(RotateCoroutine(Quaternion.LookRotation(unit.transform.position - transform.position)));
			_endShootingDelegate = endShooting;
			// Types without their own timing go through defenseUnit2battleUnit; a type found in
			// neither table makes the dictionary lookup throw.
			string battleType = shootLoopTime.ContainsKey(model.type) ? model.type : Models.con.defenseUnit2battleUnit[model.type];
            var loopTime = shootLoopTime[battleType];
			var lastShoot = lastShootTime[battleType];
			// The last shot of the last whole loop: shootTime 4.2 and loopTime 2.1 give floor 2, so
			// 2 * 2.1 - (2.1 - 1.11) = 3.21.
			_endShootTime = Mathf.Floor(shootTime / loopTime) * loopTime - (loopTime - lastShoot);
			// Below one loop the floor is 0 and the end time is negative (1.0 with 2.1 and 1.11
			// gives -0.99), so the shoot state ends the sequence on its first update.
			shooting = true;
			UpdateAnimator();
		}

		/// <summary>
		/// Rotations queue behind each other. Each frame slerps from the current rotation with a
		/// rising fraction, so the turn eases out and lands exactly on the target when progress
		/// reaches 1.
		/// </summary>
		private IEnumerator RotateCoroutine(Quaternion rotation) {
			while(rotating) {
				yield return 0;
			}
			rotating = true;
			var _rotationProgress = 0.0f;
            while (_rotationProgress < 1.0f) {
                _rotationProgress += ROTATION_SPEED * Time.deltaTime;
                transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Math.Min(1.0f, _rotationProgress));
                UpdateUiRotation();
                yield return 0;
            }
			rotating = false;
		}
		
		private void UpdateAnimator() {
			animator.SetBool(ANIMATOR_DEAD, dead);
			// Shooting shows only while standing; running stops showing once stopping is set.
			animator.SetBool(ANIMATOR_SHOOTING, !running && shooting);
			animator.SetBool(ANIMATOR_RUNNING, running && !stopping);
			// The run sound follows running, not the animation, so it plays through the stopping
			// phase; it starts only with sound enabled but stops regardless.
			if(running && _animationSound && !runAudioSource.isPlaying) {
				runAudioSource.Play();
			} else if (!running && runAudioSource.isPlaying) {
				runAudioSource.Stop();
			}
		}
		
		private void Update() {
			
			// While a path is pending, hasPath and remainingDistance are not yet valid.
			if(!running || navMeshAgent.pathPending) {
				return;
			}
			
			shadow.transform.position = new Vector3(transform.position.x, 0.002f, transform.position.z);
			
			// No path left: finish the move and snap onto the slot.
			if(!navMeshAgent.hasPath) {
				ProcessDestinationReached();
				navMeshAgent.Warp(position.transform.position);
			} else {
				if(_camera) {
					UpdateUiRotation();
				}
				// With stoppingDistance 0.5 the running animation stops at 0.7 remaining and the
				// move completes at 0.5.
				if(navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance + STOP_RUNNING_OFFSET) {
					stopping = true;
					UpdateAnimator();
				}
				if(navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance) { // reach destination
					ProcessDestinationReached();
				}
			}
		}
		
		/// <summary>
		/// State is cleared and the path reset before handlers run, so a handler can start a fresh
		/// move or rotation.
		/// </summary>
		private void ProcessDestinationReached() {
			running = false;
			stopping = false;
			UpdateAnimator();
			navMeshAgent.CompleteOffMeshLink();
			navMeshAgent.ResetPath();
			
			if(OnDestinationReached != null) {
				OnDestinationReached(this);
			}
		}

        public void ClearOnDestinationReched() {
			if(OnDestinationReached != null) {
	            foreach(DestinationReached d in OnDestinationReached.GetInvocationList()) {
	                OnDestinationReached -= d;
	            }
            }
        }
		
		public void DeadSoundStart() {
			if(_animationSound) {
				deadAudioSource.Play();
			}
		}
		
		/// <summary>
		/// Restarts the clip for every loop; a clip already playing is stopped even when sound is
		/// off.
		/// </summary>
		public void PlayShootSound() {
			if(shootingAudioSource.isPlaying) {
				shootingAudioSource.Stop();
			}
			if(_animationSound) {
				shootingAudioSource.Play();
			}
		}
		
		public float GetEndShootingTime() {
			return _endShootTime;
		}
		
		public void ShootAnimationEnd() {
			shooting = false;
			UpdateAnimator();
			if(_endShootingDelegate != null) {
				_endShootingDelegate();
				_endShootingDelegate = null;
			}
		}
		
	}

}
