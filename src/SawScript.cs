/*
 * Spins a saw each frame at 300 degrees per second, scaled by GameScript's wizard time scale. The
 * end points PosStart and PosEnd are read once at Start for back-and-forth movement.
 */
using UnityEngine;

public class SawScript : MonoBehaviour {

    public GameObject PosStart;
    public GameObject PosEnd;

    public GameObject Saw;
    
    public float Speed;

    Vector3 VectorStart;
    Vector3 VectorEnd;
    Vector3 PosTarget;
    Vector3 PosCurrent;

    GameScript ScriptGame;

    void Start()
    {
        VectorStart = PosStart.transform.position;
        VectorEnd = PosEnd.transform.position;
        PosTarget = VectorEnd;
        ScriptGame = FindObjectOfType<GameScript>();

    }

    void Update()
    {

        Rotate();

    }

    /// <summary>
    /// Direction flips exactly on arrival at either end, which equality can detect because
    /// MoveTowards lands on the target. An object starting at neither end heads for PosEnd first.
    /// </summary>
    private void Move()
    {

        PosCurrent = gameObject.transform.position;


        if (PosCurrent == VectorEnd)
        {
            PosTarget = VectorStart;
        }

        if (PosCurrent == VectorStart)
        {
            PosTarget = VectorEnd;
        }

        gameObject.transform.position = Vector3.MoveTowards(PosCurrent, PosTarget, Speed * Time.deltaTime * ScriptGame.GetWizardTimeScale());

    }

    private void Rotate()
    {

        Saw.transform.Rotate(0, 0, (-Time.deltaTime * ScriptGame.GetWizardTimeScale() * 300));

    }
}
