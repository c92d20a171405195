/*
 * Animator state behaviour that loads sceneName when its state is entered, and reloads the current
 * scene only if changeFromSameScene is set.
 */
using UnityEngine;

public class ChangeSceneOnEnter : StateMachineBehaviour {

	public string sceneName;
	public bool changeFromSameScene;
	
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		
		if( !Application.loadedLevelName.Equals(sceneName) || changeFromSameScene
		) {
			animator.ResetTrigger( "HideCurtain" );
			Application.LoadLevel( sceneName );
		}
		
	}

}
