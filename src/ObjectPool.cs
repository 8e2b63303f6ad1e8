using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Ball objects that outlive scene loads, and the effect objects shared by every level. An inactive
/// pooled object is free to be handed out again.
/// </summary>
public class ObjectPool {

	public static GameObject ballFXSelf;
	public static GameObject ballFXCollided;
	public static GameObject wheelFX;

	public static ObjectPool Instance = new ObjectPool();

	private List<GameObject> pooledObjects = new List<GameObject>();

	// an inactive pooled object, or null when every one is in use
	public GameObject getPoolObject() {
		foreach (GameObject pooledObject in pooledObjects) {
			if (!pooledObject.activeSelf) {
				return pooledObject;
			}
		}
		return null;
	}

	public void insertToPoolAndDontDestroyOnload(GameObject poolObject) {
		pooledObjects.Add(poolObject);
		Object.DontDestroyOnLoad(poolObject);
	}

	public bool containsObject(GameObject poolObject) {
		return pooledObjects.Contains(poolObject);
	}

	// the object is kept, only put back as free
	public void destroyPseudo(GameObject poolObject) {
		poolObject.SetActive(false);
	}
}
