/*
 * Gives a ground tile the sprite chosen by GameScript at Start. Every frame it shows or hides the
 * tile's grid overlay to match GameScript.GetGridVisible.
 */
using UnityEngine;

public class GroundTileScript : MonoBehaviour
{

   public GameObject Grid;
    GameScript ScriptGame;
    
	void Start () {

        ScriptGame = FindObjectOfType<GameScript>();
        SetupSprite();

	}
	
	void Update () {

        ShowGrid(ScriptGame.GetGridVisible());
	}

    private void SetupSprite()
    {
        GetComponent<SpriteRenderer>().sprite = ScriptGame.GetGroundSprite();
    }


    private void ShowGrid(bool b)
    {
        if (b)
        {
            // SetActive is called only when the grid's state in the hierarchy differs from the
            // wanted one, so the per-frame check usually does nothing.
            if (!Grid.activeInHierarchy)
            {
                Grid.SetActive(true);
            }

        }
        else
        {
            if (Grid.activeInHierarchy)
            {
                Grid.SetActive(false);
            }
        }
    }
}
