/*
 * Animator state behaviour that runs a unit's shot sequence: it plays the shot sound on entry and
 * on each new loop, adds up playback time, and calls UnitController.ShootAnimationEnd once that
 * time reaches the controller's end time, or at the latest on state exit.
 */
using UnityEngine;

namespace battle {
	public class UnitShootStateMachine : StateMachineBehaviour {
		
		private int _loopCount;
		private bool _isAnimationEndTriggered;
		private float _animationEndTime;
		private double _lastUpdateAnimationTime;
		private double _animationPlaybackTime;

		public string unitType;
		
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			_loopCount = 0;
			_isAnimationEndTriggered = false;
			_animationPlaybackTime = 0;
			_lastUpdateAnimationTime = 0;
			_animationEndTime = animator.GetComponent<UnitController>().GetEndShootingTime();
			animator.GetComponent<UnitController>().PlayShootSound();
		}

		override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			var updateAnimationTime = animator.GetTime();
			// Zero means no baseline yet, so the first update adds no time.
			if(_lastUpdateAnimationTime == 0) {
				_lastUpdateAnimationTime = updateAnimationTime;
			}
			
			// The integer part of normalizedTime counts completed loops; a new loop replays the
			// shot sound and re-arms the end trigger.
			if(_loopCount < (int)stateInfo.normalizedTime) {
				_loopCount = (int)stateInfo.normalizedTime;
				_isAnimationEndTriggered = false;
				animator.GetComponent<UnitController>().PlayShootSound();
			}
			
			_animationPlaybackTime += updateAnimationTime - _lastUpdateAnimationTime;
			_lastUpdateAnimationTime = updateAnimationTime;
			
			if(!_isAnimationEndTriggered && _animationPlaybackTime >= _animationEndTime) {
				_isAnimationEndTriggered = true;
				animator.GetComponent<UnitController>().ShootAnimationEnd();
			}
		}
		
		/// <summary>
		/// Ensures ShootAnimationEnd runs even when the state is left before the end time, so the
		/// unit's shooting flag and callback are released.
		/// </summary>
		override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			if(!_isAnimationEndTriggered) {
				animator.GetComponent<UnitController>().ShootAnimationEnd();
			}
		}
		
	}

}
