/*
 * Turns the player's 2D trigger contacts into game events by tag: Hole ends the game, Ziel
 * finishes the level, and entering or leaving a Show zone toggles item visibility. The tags are
 * tested independently, and GameScript must be set through Init before any contact.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    GameScript ScriptGame;

    public void Init(GameScript ScriptGame)
    {
        this.ScriptGame = ScriptGame;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Hole"))
        {
            this.ScriptGame.GameOver();
        }
        if (collision.gameObject.CompareTag("Ziel"))
        {
            ScriptGame.PlayerArrivedZiel(collision.gameObject);            
        }
        if (collision.gameObject.CompareTag("Show"))
        {
            ScriptGame.SetItemsVisible(true);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Show"))
        {
            ScriptGame.SetItemsVisible(false);
        }
    }
}
