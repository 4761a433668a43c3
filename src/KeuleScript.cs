/*
 * Spins Keule about the z axis each frame at RotationSpeed degrees per second, negated so it turns
 * clockwise and scaled by GameScript's wizard time scale.
 */
using UnityEngine;

public class KeuleScript : MonoBehaviour {

    public GameObject Keule;
    public float RotationSpeed;

    GameScript ScriptGame;
    
	void Start () {

        ScriptGame = FindObjectOfType<GameScript>();

	}
	
	void Update () {

        Rotate();
	}

    private void Rotate()
    {

        Keule.transform.Rotate(0, 0, (-Time.deltaTime * ScriptGame.GetWizardTimeScale() * RotationSpeed));

    }
}
