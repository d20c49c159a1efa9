using UnityEngine;

public static class Loader {

	/// <summary>
	/// The copy keeps the prefab's own name, without "(Clone)", because saved data is matched by name.
	/// </summary>
	public static GameObject LoadGameObject (string aPath) {
		GameObject prefab = Resources.Load<GameObject>(aPath);
		GameObject obj = Object.Instantiate(prefab);
		obj.name = prefab.name;
		return obj;
	}

	public static Material LoadMaterial (string aPath) {
		return Resources.Load<Material>(aPath);
	}

}
