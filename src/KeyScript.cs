/*
 * Handles a key item. When any collider enters its trigger, it plays the key sound and opens the
 * linked door and block lock where these are set. The key then stays visible, floats upward and is
 * destroyed after one second.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour {


    public GameObject Door;
    public GameObject BlockLock;

    #region

    DoorScript ScriptDoor;
    BlockLockScript ScriptBlockLock;
    DestroyScript ScriptDestroy;
    CollectedScript ScriptCollected;
    HideScript ScriptHide;
    WorldScript ScriptWorld;

    #endregion

    void Start () {
		// Door and BlockLock are optional; their scripts are looked up only when the object is
		// set, and Unlock checks the same fields.
		if (Door!= null)
        {
            ScriptDoor = Door.GetComponent<DoorScript>();
        }
        if (BlockLock != null)
        {
            ScriptBlockLock = BlockLock.GetComponent<BlockLockScript>();
        }

        ScriptDestroy = GetComponent<DestroyScript>();
        ScriptCollected = GetComponent<CollectedScript>();
        ScriptHide = GetComponent<HideScript>();
        ScriptWorld = FindObjectOfType<WorldScript>();


    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        Unlock();
        // Removing the CircleCollider2D stops a second trigger entry from unlocking again during
        // the remaining second.
        Destroy(gameObject.GetComponent<CircleCollider2D>());
    }

    private void Unlock()
    {

        ScriptWorld.PlayKeySound();

        if(Door != null)
        {
            ScriptDoor.UnlockDoor();
        }

        if (BlockLock != null)
        {
          ScriptBlockLock.Unlock();
        }

        if (ScriptHide != null)
        {
          ScriptHide.SetVisibilityOverride(true);
        }

        ScriptCollected.StartMovement();
        ScriptDestroy.DestroyGameObject(1f);
    }
}
