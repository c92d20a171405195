/*
 * Asset holding a list of prefabs, creatable from Unity's Create menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SerializablePrefabList : ScriptableObject
{
	public List<GameObject> objectList;
}
