using UnityEngine;

public static class Damage
{
	/// <summary>
	/// Damages the damageable object that aHitObject belongs to, crediting anOwner; a hit on
	/// anything else does nothing.
	/// </summary>
	public static void Object(GameObject aHitObject, PlayerScript anOwner, int aDamage)
	{
		GameObject target = Utils.FindTopParentWithTag(aHitObject, "Damageable");

		EnemyScript enemy = target.GetComponent<EnemyScript>();
		SoldierScript soldier = target.GetComponent<SoldierScript>();
		CivilianScript civilian = target.GetComponent<CivilianScript>();
		DestructibleScript destructible = target.GetComponent<DestructibleScript>();
		PlayerScript player = target.GetComponent<PlayerScript>();

		if(enemy != null) enemy.Damage(anOwner, aDamage);
		else if(soldier != null) soldier.Damage(anOwner, aDamage);
		else if(civilian != null) civilian.Damage(anOwner, aDamage);
		else if(destructible != null) destructible.Damage(anOwner, aDamage);
		else if(player != null) player.Damage(anOwner, aDamage);
	}
}
