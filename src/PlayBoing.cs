/*
 * On entering the state, calls PlayJump on the SoundList of the Animator's parent object.
 */
using UnityEngine;

public class PlayBoing : StateMachineBehaviour {

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.transform.parent.gameObject.GetComponent<SoundList>().PlayJump();
	}
}
