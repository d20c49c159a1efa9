/*
 * Turns its box collider into a trigger and fires the configured action when a collider belonging
 * to a registered player enters. It then deactivates its GameObject, so it does not fire again
 * while inactive.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class MissionTrigger : MonoBehaviour
{
    public enum Triggers
    {
        None,
        MissionComplete,
    }

    public Triggers trigger;
    private BoxCollider boxCollider;

    void Awake()
    {
        boxCollider = gameObject.GetComponent<BoxCollider>();
        boxCollider.isTrigger = true;
    }

    void OnTriggerEnter(Collider aCollider)
    {
        bool _condition = CheckAllPlayers(aCollider);

        if (_condition)
        {
            //Fire the trigger

            switch (trigger)
            {
                // None still reaches the deactivation below, so the trigger is spent either way.
                case Triggers.None:
                    break;

                case Triggers.MissionComplete:
                    Mission.Complete();
                    break;
            }

            //Deactivate
            gameObject.SetActive(false);
        }
    }

    private bool CheckAllPlayers(Collider aCollider)
    {
        bool _condition = false;
        // Passes layer 9 to find the owning object, which must be a player's own transform for the
        // check to pass.
        GameObject parent = Utils.FindTopParentInCurrentLayer(aCollider.gameObject, 9);

        foreach (PlayerScript playerScript in Players.allPlayers)
        {
            if (parent.transform == playerScript.transform)
            {
                _condition = true;
                break;
            }
        }

        return _condition;
    }
}
