/*
 * Each frame shows or hides the Sprite object according to GameScript.AreItemsVisible. Once the
 * override is set, the sprite stays shown regardless; KeyScript and PickupScript set it when their
 * item is collected.
 */
using UnityEngine;

public class HideScript : MonoBehaviour {

    public GameObject Sprite;

    GameScript ScriptGame;
    bool VisibilityOverride;

	void Start () {

        VisibilityOverride = false;
        ScriptGame = FindObjectOfType<GameScript>();
    }
	
	void Update () {

        if (VisibilityOverride == false)
        {
            SetVisible( ScriptGame.AreItemsVisible());

        }
        else
        {
            SetVisible(true);
        }
      
	}

    private void SetVisible(bool b)
    {
        Sprite.SetActive(b);
    }

    public void SetVisibilityOverride(bool b)
    {
        VisibilityOverride = b;
    }
}
