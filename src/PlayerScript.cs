/*
 * Moves the player's Rigidbody2D in one of four directions and swaps between a standing sprite and
 * a walking animation. PlayerMovementScript sets the direction and the moving flag and calls
 * MoveVector every frame, while GameScript calls InitPlayer, which also wires up the
 * TriggerScript.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public float Speed;
    public GameObject SpriteStanding;
    public GameObject Animation;
    Rigidbody2D Body2D;
    TriggerScript ScriptTrigger;

    Vector3 CurrentVector;
    bool IsMoving;

    public void InitPlayer(GameScript ScriptGame)
    {
        ScriptTrigger = GetComponent<TriggerScript>();
        Body2D = GetComponent<Rigidbody2D>();
        SetMovement(false);
        ScriptTrigger.Init(ScriptGame);
    }
    
    public void MoveVector()
    {
        if (IsMoving)
        {
            // E.g. Speed 3 and Vector3.right give a velocity of (3, 0), since Rigidbody2D drops
            // the z part.
            this.Body2D.velocity = this.CurrentVector * this.Speed;
        }
        else
        {
            this.Body2D.velocity = this.CurrentVector * 0;
        }
    }    
    
    public void SetMovement(bool b)
    {
        this.IsMoving = b;
        Animation.SetActive(b);
        SpriteStanding.SetActive(!b);
    }
    public void SetCurrentVector(Vector3 vector)
    {
        CurrentVector = vector;
        UpdateRotation();
    }
    void UpdateRotation()
    {        
        // Only the four unit vectors change the rotation; angles are about z, so right turns by
        // -90 degrees, i.e. clockwise.
        if (CurrentVector == Vector3.up) { SetRotation(0); }
        if (CurrentVector == Vector3.right) { SetRotation(-90); }
        if (CurrentVector == Vector3.down) { SetRotation(180); }
        if (CurrentVector == Vector3.left) { SetRotation(90); }
    }
    void SetRotation(float Rot)
    {
        Animation.transform.rotation = Quaternion.Euler(0, 0, Rot);
        SpriteStanding.transform.rotation = Quaternion.Euler(0, 0, Rot);
    }
}
