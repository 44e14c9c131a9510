/*
 * Animator state behaviour that plays the unit's death sound when its state is entered.
 */
using UnityEngine;

namespace battle {
	public class UnitDeadStateMachine : StateMachineBehaviour {
		
		override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			animator.GetComponent<UnitController>().DeadSoundStart();
		}
		
	}

}
