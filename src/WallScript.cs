/*
 * At start, finds the scene's GameScript and gives this object's SpriteRenderer a randomly chosen
 * wall sprite, so wall tiles vary from one to the next.
 */
using UnityEngine;

public class WallScript : MonoBehaviour
{
    GameScript ScriptGame;
    SpriteRenderer spriteRenderer;
    // Start is called before the first frame update
    void Start()
    {
        ScriptGame = FindObjectOfType<GameScript>();
        this.spriteRenderer = GetComponent<SpriteRenderer>();
        SetupSprite();
    }

    void SetupSprite()
    {
        Sprite sprite = ScriptGame.GetWallSprite();
        this.spriteRenderer.sprite = sprite;
    }
}
