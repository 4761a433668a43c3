using UnityEngine;

/// <summary>
/// Spins this object clockwise at RotationSpeed degrees per second.
/// </summary>
public class UIRotationScript : MonoBehaviour
{
    public float RotationSpeed;

    // Update is called once per frame
    void Update()
    {
        Rotate();
    }

    void Rotate()
    {               
        // Negative Z is clockwise; scaled delta stops the spin while paused.
        gameObject.transform.Rotate(0,0, -Time.deltaTime * RotationSpeed);
    }
}
