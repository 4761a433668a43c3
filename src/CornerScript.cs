/*
 * At start, finds the scene's GameScript and gives this object's SpriteRenderer a randomly chosen
 * corner sprite, so corner tiles vary from one to the next.
 */
using UnityEngine;

public class CornerScript : MonoBehaviour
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
        Sprite sprite = ScriptGame.GetCornerSprite();
        this.spriteRenderer.sprite = sprite;
    }
}
