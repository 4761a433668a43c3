/*
 * Forwards input handlers to PlayerScript: the four direction methods set the movement vector,
 * SetPointerDown toggles motion, and Update has the player apply its velocity every frame.
 * GameScript must call Init first; until then Update skips the player.
 */
using UnityEngine;

public class PlayerMovementScript : MonoBehaviour
{
    PlayerScript ScriptPlayer;
    Vector3 CurrentVector;

    public void Init(PlayerScript script)
    {
        this.ScriptPlayer = script;
        SetPointerDown(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (ScriptPlayer != null)
        {
            MovePlayer();

        }
    }
    public void SetPointerDown(bool b)
    {
        this.ScriptPlayer.SetMovement(b);
    }
    public void MovePlayerUP()
    {
        this.ScriptPlayer.SetCurrentVector(Vector3.up);
    }
    public void MovePlayerRIGHT()
    {
        this.ScriptPlayer.SetCurrentVector(Vector3.right);
    }
    public void MovePlayerDOWN()
    {
        this.ScriptPlayer.SetCurrentVector(Vector3.down);
    }
    public void MovePlayerLEFT()
    {
        this.ScriptPlayer.SetCurrentVector(Vector3.left);
    }
              
    void MovePlayer()
    {        
        this.ScriptPlayer.MoveVector();
    }    
}
