/*
 * Shows a reward panel after an ad and grants either a coin prize or a character prize. ShowPrize
 * fills in the panel and fades it in. A character prize is granted right away: its store product
 * is bought at no cost and equipped. Input opens only when the fade-in ends. Each handler clears
 * _inputActive, so each show takes one press; it then fades out and deactivates. For a character
 * prize, reaching the world-1 character count unlocks world 1 and offers a popup to go there.
 */
using UnityEngine;

public class AdRewardController : MonoBehaviour {

	[SerializeField]private GameObject _charPrize;
	[SerializeField]private GameObject _moneyPrize;
	
	[SerializeField]private TextMeshTranslator _titleLabel;
	[SerializeField]private TextMesh _moneyLabel;
	[SerializeField]private TextMesh _charLabel;
	
	[SerializeField]private GameObject _buttonOK;
	[SerializeField]private GameObject _buttonPlay;
	
	[SerializeField] private Camera GUICamera;
	private GameObject _prizeGameObject;
	
	private string _prizeName;
	/// <summary>
	/// 0 means a coin prize and any other value takes the character branch in ShowPrize, while the
	/// button handlers test for exactly 0 or 1.
	/// </summary>
	private int _prizeType;
	/// <summary>
	/// Only one fade runs at a time, because each new fade stops the one before it.
	/// </summary>
	private Coroutine _currentCoroutine;
	
	/// <summary>
	/// Set by the fade-in callback and cleared by the first press, so presses during the fade-in or
	/// a second press are ignored.
	/// </summary>
	private bool _inputActive;
	
	
	public void ShowPrize(int prizeType, string prizeName, bool showPlay, string titleId)
	{
		_titleLabel.stringID = titleId;
		
		gameObject.SetActive(true);
		
		_buttonOK.SetActive(!showPlay);
		_buttonPlay.SetActive(showPlay);
		
		// Removes a character model left from an earlier show before a new one is spawned.
		if(_prizeGameObject)
			Destroy(_prizeGameObject);
		
		_prizeType = prizeType;
		if( prizeType == 0 ) {
			_moneyPrize.SetActive(true);
			_charPrize.SetActive(false);
			
			_moneyLabel.text =  prizeName;
		} else {
			_moneyPrize.SetActive(false);
			_charPrize.SetActive(true);
			
			_charLabel.text = prizeName;
			
			_prizeName = prizeName;
			_prizeGameObject = Instantiate( PrefabList.instance.GetCharacter( prizeName ) );
			// Removes the first collider found on the display copy, then puts the copy and every
			// child on layer 5, Unity's built-in UI layer.
			Destroy(_prizeGameObject.GetComponentInChildren<Collider>());
			foreach(Transform t in _prizeGameObject.GetComponentsInChildren<Transform>()){
				t.gameObject.layer = 5;
			}
			_prizeGameObject.transform.parent = _charPrize.transform;
			_prizeGameObject.transform.localPosition = Vector3.zero;
			_prizeGameObject.transform.localRotation = Quaternion.identity;
			_prizeGameObject.transform.localScale = Vector3.one;
			
			// The character is granted here, when the panel is shown, not on OK. The product is
			// "char" plus the name, e.g. "charFox" for "Fox"; it is bought at price 0 and marked
			// equipped, and the usable-character list is refreshed.
			BxLib.Store.Product product = SnakeStore.instance.FindProduct("char" + prizeName);
			SnakeStore.instance.BuyProduct( product, 0, true);
			product.equipped = true;
			PrefabList.instance.UpdateUsableCharacters();
		}
		
		if(_currentCoroutine != null)
			StopCoroutine(_currentCoroutine);
		// Input opens only after the 0.25 second fade-in completes.
		_currentCoroutine = StartCoroutine( GetComponent<GUIAnimationController>().FadeInCoroutine(0.25f, ()=>{
			
			_inputActive = true;
		}));
		SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.STORE_0 );
	}
	
	void OnDisable()
	{
		
		if(_prizeGameObject)
			Destroy(_prizeGameObject);
		
	}
	
	
	void bt_ok_OnClick()
	{
		if(_inputActive) {
			_inputActive = false;
			SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2 );
			// For a character prize, the new character is selected and saved. After the fade-out,
			// the game either unlocks world 1 or goes back to play.
			if( _prizeType == 1 ) {
				PrefsManager.instance.SetSelectedChar(_prizeName);
				PrefsManager.instance.SaveSelectedChar();
				
				if(_currentCoroutine != null)
					StopCoroutine(_currentCoroutine);
				_currentCoroutine = StartCoroutine( GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, ()=>{
					gameObject.SetActive(false);
					// World 1 is bought once the owned-character count reaches Common.world1Price
					// and world 1 is not yet owned. A yes on the popup resets the camera and opens
					// world selection on world 1; a no resumes the game.
					if(SnakeStore.instance.GetCharacterOwnedCount()>=Common.world1Price && SnakeStore.instance.IsWorldOwned(1) == false)
					{
						SnakeStore.instance.BuyWorld(1);
						
						GUIManager.instance.ShowPopUp("lblPopUpWorldUnlockedTitle","lblPopUpWorldUnlockedMessage",true,4,delegate(bool result){
							if(result)
							{
								Camera.main.GetComponent<CameraAnimator>().ResetCamera(1f,null);
								GameStateManager.instance.ChangeGameState(
									GameState.WorldSelection,
										delegate() {
											FindObjectOfType<WorldSelectionController>().ChangeWorld(1);
										}
								);
							} else {
								
								GameStateManager.instance.ChangeGameState( GameState.InGame );
							}
						});
					
					}
					else
					{
						GameStateManager.instance.ChangeGameState( GameState.InGame );
					}
				}));
			} else {
				// For a coin prize, cash is given at once and the game-over buttons are
				// repositioned before the fade-out.
				SnakeStore.instance.GiveCash(Common.adRewardCoins);
				FindObjectOfType<GameOverController>().UpdateButtonPosition();
				if(_currentCoroutine != null)
					StopCoroutine(_currentCoroutine);
				_currentCoroutine = StartCoroutine( GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, ()=>{
					gameObject.SetActive(false);
				}));
			}
		}
	}
	
	void bt_close_OnClick()
	{
		if(_inputActive) {
			_inputActive = false;
			SoundManager.instance.PlayUI((int)AudioControl.AUDIOUI.OPTION_2 );
			// Closing still pays the coins for a money prize, so both buttons give the same
			// reward.
			if( _prizeType == 0 ) {
				SnakeStore.instance.GiveCash(Common.adRewardCoins);
				FindObjectOfType<GameOverController>().UpdateButtonPosition();
			}
			if(_currentCoroutine != null)
				StopCoroutine(_currentCoroutine);
			_currentCoroutine = StartCoroutine( GetComponent<GUIAnimationController>().FadeOutCoroutine(0.2f, ()=>{
				
				gameObject.SetActive(false);
				// Unlike OK, close does not select the character. The world-1 check is the same,
				// but declining the popup changes no game state.
				if(_prizeType==1 && SnakeStore.instance.GetCharacterOwnedCount()>=Common.world1Price && SnakeStore.instance.IsWorldOwned(1) == false)
				{
					SnakeStore.instance.BuyWorld(1);
				
					GUIManager.instance.ShowPopUp("lblPopUpWorldUnlockedTitle","lblPopUpWorldUnlockedMessage",true,4,delegate(bool result){
					
						if(result)
						{
							CameraAnimator cmr = Camera.main.GetComponent<CameraAnimator>();
							// The camera reset is skipped when the main camera has no
							// CameraAnimator.
							if(cmr != null)
							{
								Camera.main.GetComponent<CameraAnimator>().ResetCamera(1f,null);
							}
							GameStateManager.instance.ChangeGameState(
								GameState.WorldSelection,
									delegate() {
							 			FindObjectOfType<WorldSelectionController>().ChangeWorld(1);
									}
							);
						}
					});
				}
			}));
		}
	}
	
	/// <summary>
	/// Escape acts as the close button.
	/// </summary>
	void OnEscapeKeyDown() {
		bt_close_OnClick();
	}
	
}
