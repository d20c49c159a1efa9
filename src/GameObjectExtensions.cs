using UnityEngine;

public static class GameObjectExtensions {

	public static void SetLayerRecursively (this GameObject anObject, int aLayer) {
		anObject.layer = aLayer;
		foreach (Transform child in anObject.transform) {
			child.gameObject.SetLayerRecursively(aLayer);
		}
	}

	#region Cloning

	/// <summary>
	/// The copy is named as the engine names it: the source name plus "(Clone)".
	/// </summary>
	public static GameObject Clone (this GameObject anObject) {
		return Object.Instantiate(anObject);
	}

	/// <summary>
	/// Parents the copy under aParent, keeping the copy's world position.
	/// </summary>
	public static GameObject Clone (this GameObject anObject, GameObject aParent) {
		GameObject clone = anObject.Clone();
		clone.transform.parent = aParent.transform;
		return clone;
	}

	#endregion

	#region Particles

	public static void PlayInChildren (this GameObject anObject) {
		foreach (ParticleSystem system in anObject.GetComponentsInChildren<ParticleSystem>()) {
			system.Play();
		}
	}

	public static void SetEmissionInChildren (this GameObject anObject, bool anEnabled) {
		foreach (ParticleSystem system in anObject.GetComponentsInChildren<ParticleSystem>()) {
			ParticleSystem.EmissionModule emission = system.emission;
			emission.enabled = anEnabled;
		}
	}

	public static void EmitInChildren (this GameObject anObject, int anAmount) {
		foreach (ParticleSystem system in anObject.GetComponentsInChildren<ParticleSystem>()) {
			system.Emit(anAmount);
		}
	}

	#endregion

}
