/*
 * Moves an object through the Path waypoints in order, starting again from the first after the
 * last, while spinning it at 300 degrees per second. Both motions are scaled by GameScript's
 * wizard time scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveRotateScript : MonoBehaviour {

    public GameObject[] Path;
    public float Speed;

    Vector3 PosCurrent;
    GameObject CurrentWaypoint;
    List<GameObject> ListPath;
    GameScript ScriptGame;
    

    void Start()
    {


        ScriptGame = FindObjectOfType<GameScript>();

        ResetPath();
        SetCurrentWaypoint();
    }

    void Update()
    {

        Move();
        Rotate();

    }

    private void Move()
    {

        PosCurrent = gameObject.transform.position;



        // MoveTowards lands exactly on the target, so exact equality detects arrival. Switching
        // waypoints before the move makes this frame's step head for the next one.
        if (PosCurrent == CurrentWaypoint.transform.position)
        {
            SequenceWayPoint();
        }

        gameObject.transform.position = Vector3.MoveTowards(PosCurrent, CurrentWaypoint.transform.position, Speed * Time.deltaTime * ScriptGame.GetWizardTimeScale());

    }

    private void Rotate()
    {
        gameObject.transform.Rotate(0, 0, (-Time.deltaTime * ScriptGame.GetWizardTimeScale()*300));
    }

    private void ResetPath()
    {
        ListPath = new List<GameObject>();
        ListPath.AddRange(Path);
    }

    /// <summary>
    /// With Path A, B, C the order runs A, B, C, A, B, C and so on, because the emptied working
    /// list is refilled from Path.
    /// </summary>
    private void SequenceWayPoint()
    {
        ListPath.Remove(CurrentWaypoint);

        if (ListPath.Count != 0)
        {
            SetCurrentWaypoint();
        }

        else
        {

            ResetPath();
            SetCurrentWaypoint();
        }
    }

    private void SetCurrentWaypoint()
    {

        CurrentWaypoint = ListPath[0];
    }

}
