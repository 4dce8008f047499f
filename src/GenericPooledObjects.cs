using UnityEngine;

/// <summary>
/// A pool of copies of one prefab, kept as children of this object. A copy is free while it is
/// inactive; when none is free, one more is made.
/// </summary>
public class GenericPooledObjects : MonoBehaviour {
	[SerializeField]
	private GameObject pooledObject;

	public GameObject GetPooledObject() {
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) {
				return child.gameObject;
			}
		}

		GameObject obj = Instantiate(pooledObject);
		obj.SetActive(false);
		obj.transform.parent = transform;
		obj.GetComponent<FallingObject>().OrderInHierarchy = transform.childCount - 1;

		return obj;
	}
}
