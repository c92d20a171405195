/*
 * Singleton that swaps the active world. It spawns the world's terrain under this object and keeps
 * one background, replaced only when the prefab name changes. It sets the fog sprite and color and
 * hands PrefabList the world's obstacle, consumable and effect lists. The arrays are indexed in
 * parallel by world index. ChangeWorldNext and ChangeWorldPrev step the index with wraparound and
 * call ChangeWorld, while ChangeBackground changes only the background and fog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldController : MonoBehaviour {
	
	private static WorldController _instance;
	public static WorldController instance{
		get { return _instance;}
	}
	
	[SerializeField] private GameObject[] _worldTerrains;
	[SerializeField] private GameObject[] _backgrounds;
	[SerializeField] private SerializablePrefabList[] _obstacleLists;
	[SerializeField] private SerializablePrefabList[] _consumableLists;
	[SerializeField] private SerializablePrefabList[] _effectLists;
	
	[SerializeField] private Sprite[] _fogSprites;
	[SerializeField] private Color[] _fogColors;
	[SerializeField] private SpriteRenderer _fogSpriteRenderer;
	
	private GameObject _currentWorld;
	private GameObject _currentBG;
	
	private int _currentIndex;
	public int currentIndex{
		get { return _currentIndex;}
	}
	
	
	void  Awake()
	{
		// The first instance to wake becomes the singleton; a later one destroys only this
		// component, not its GameObject.
		if (_instance != null) {
			Destroy(this);
		} else {
			_instance = this;
		}
	}
	
	public IEnumerator DisplayAllCoroutine()
	{
		
		// Spawns every terrain at once under this object, and the fog ends up set for the last
		// world in the array. The single yield lets the caller resume one frame later.
		GameObject[] displayedWorlds = new GameObject[_worldTerrains.Length];
		
		for(int i=0; i<_worldTerrains.Length; i++) {
			
			displayedWorlds[i] = Instantiate(_worldTerrains[i]);
			displayedWorlds[i].transform.parent = transform;
			displayedWorlds[i].transform.localPosition = Vector3.zero;
			displayedWorlds[i].transform.localRotation = Quaternion.identity;
			displayedWorlds[i].transform.localScale = Vector3.one;
			
			_fogSpriteRenderer.sprite = _fogSprites[i];
			_fogSpriteRenderer.color = _fogColors[i];
		}
		
		yield return null;
	}
	
	public void ChangeWorld(int index)
	{
		// The old terrain is always removed. A negative index clears the world and leaves the
		// background, fog, index and lists as they were.
		if(_currentWorld)
			Destroy(_currentWorld);
		
		if(index >= 0) {
			_currentIndex = index;
			
			_currentWorld = Instantiate(_worldTerrains[index]);
			_currentWorld.transform.parent = transform;
			_currentWorld.transform.localPosition = Vector3.zero;
			_currentWorld.transform.localRotation = Quaternion.identity;
			_currentWorld.transform.localScale = Vector3.one;
			
			// The background is kept when the new world uses a prefab of the same name, and the
			// fog is updated only when a background is built.
			if(_currentBG == null){
				_currentBG = Instantiate(_backgrounds[index]);
				// The clone is renamed to the prefab's name, dropping Unity's "(Clone)" suffix, so
				// the name comparison below can match.
				_currentBG.name = _backgrounds[index].name;
				_currentBG.transform.parent = transform;
				_currentBG.transform.position = Vector3.zero;
				_currentBG.transform.localScale = Vector3.one;
				
				_fogSpriteRenderer.sprite = _fogSprites[index];
				_fogSpriteRenderer.color = _fogColors[index];
			} else {
				if(_currentBG.name != _backgrounds[index].name) {
					Destroy(_currentBG);
					_currentBG = Instantiate(_backgrounds[index]);
					_currentBG.name = _backgrounds[index].name;
					_currentBG.transform.parent = transform;
					_currentBG.transform.position = Vector3.zero;
					_currentBG.transform.localScale = Vector3.one;
					
					_fogSpriteRenderer.sprite = _fogSprites[index];
					_fogSpriteRenderer.color = _fogColors[index];
				}
			}
			
			// Hands PrefabList this world's obstacle, consumable and effect lists.
			PrefabList.instance.obstacleList = _obstacleLists[index];
			PrefabList.instance.consumableList = _consumableLists[index];
			PrefabList.instance.effectList = _effectLists[index];			
		}
	}
	
	[SerializeField]
	private Transform[] path;
	/// <summary>
	/// Same background and fog logic as ChangeWorld, but it leaves the terrain, index and
	/// PrefabList alone.
	/// </summary>
	public void ChangeBackground(int index)
	{
		if(index >= 0) {
			if(_currentBG == null){
				_currentBG = Instantiate(_backgrounds[index]);
				_currentBG.name = _backgrounds[index].name;
				_currentBG.transform.parent = transform;
				_currentBG.transform.position = Vector3.zero;
				_currentBG.transform.localScale = Vector3.one;
				
				_fogSpriteRenderer.sprite = _fogSprites[index];
				_fogSpriteRenderer.color = _fogColors[index];
			} else {
				if(_currentBG.name != _backgrounds[index].name) {
					Destroy(_currentBG);
					_currentBG = Instantiate(_backgrounds[index]);
					_currentBG.name = _backgrounds[index].name;
					_currentBG.transform.parent = transform;
					_currentBG.transform.position = Vector3.zero;
					_currentBG.transform.localScale = Vector3.one;
					
					_fogSpriteRenderer.sprite = _fogSprites[index];
					_fogSpriteRenderer.color = _fogColors[index];
				}
			}
		}
	}
	
	/// <summary>
	/// Example with 3 worlds: from index 2, next gives 0, and from 0, previous gives 2.
	/// </summary>
	public void ChangeWorldNext()
	{
		_currentIndex ++;
		if(_currentIndex >= _worldTerrains.Length) {
			_currentIndex = 0;
		}
		ChangeWorld(_currentIndex);
	}
	
	public void ChangeWorldPrev()
	{
		_currentIndex --;
		if(_currentIndex < 0) {
			_currentIndex = _worldTerrains.Length - 1;
		}
		ChangeWorld(_currentIndex);
	}
}
