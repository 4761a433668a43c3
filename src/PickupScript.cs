/*
 * Handles a collectible. When a Player-tagged object touches it, GameScript receives the pickup
 * and the collider is removed so it counts only once. The item then stays visible, floats upward
 * and is destroyed one second later.
 */
using UnityEngine;

public class PickupScript : MonoBehaviour {

    /// <summary>
    /// Not read in this class; CollectPickup receives this component and can read them from it.
    /// </summary>
    public bool Gold, Silver, Bronze;
    public int value;

    private GameScript ScriptGame;
    private CollectedScript ScriptCollected;
    DestroyScript ScriptDestroy;

    HideScript ScriptHide;

    // Use this for initialization
    void Start () {

        ScriptGame = FindObjectOfType<GameScript>();
        ScriptCollected = GetComponent<CollectedScript>();
        ScriptDestroy = GetComponent<DestroyScript>();
        ScriptHide = GetComponent<HideScript>();

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            ScriptGame.CollectPickup(this);
            Destroy(gameObject.GetComponent<CircleCollider2D>());
            Move();
        }
    }

    private void Move()
    {
        if (ScriptHide != null)
        {
            ScriptHide.SetVisibilityOverride(true);
        }

        ScriptCollected.StartMovement();
        ScriptDestroy.DestroyGameObject(1f);
    }
	
}
