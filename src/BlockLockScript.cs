/*
 * Removes its own game object at once through the DestroyScript on the same object when Unlock is
 * called.
 */
using UnityEngine;

public class BlockLockScript : MonoBehaviour {

    DestroyScript ScriptDestroy;

    void Start () {

        ScriptDestroy = GetComponent<DestroyScript>();

    }

    public void Unlock()
    {
        ScriptDestroy.DestroyGameObject(0f);      
    }


}
