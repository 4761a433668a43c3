/*
 * Opens a door when UnlockDoor is called. It hides the keyhole, removes this object's
 * BoxCollider2D so it no longer blocks, and sets the door material to 0.7 alpha with its colour
 * kept.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {


    public GameObject KeyHole;
    public GameObject DoorObject;
    
    BoxCollider2D Box2D;
    Renderer RendDoor;


	void Start () {

        Box2D = GetComponent<BoxCollider2D>();
        RendDoor = DoorObject.GetComponent<Renderer>();


    }

    public void UnlockDoor()
    {

        KeyHole.SetActive(false);
        Destroy(Box2D);

        Color c = RendDoor.material.color;

        c = new Color(c.r,c.g,c.b,0.7f);
        

        RendDoor.material.color = c;

    }
}
