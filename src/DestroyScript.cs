/*
 * Destroys its own game object after a delay of s seconds.
 */
using UnityEngine;

public class DestroyScript : MonoBehaviour {
	

    public void DestroyGameObject(float s)
    {
		Destroy(gameObject, s);
    }


}
