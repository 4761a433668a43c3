/*
 * Teleports a Player-tagged object to the Target's position when it enters this trigger. It also
 * marks the Target's own BeamerScript as just beamed, so arriving there does not send the object
 * straight back. Leaving either trigger clears that trigger's mark.
 */
using UnityEngine;

public class BeamerScript : MonoBehaviour {

    public GameObject Target;
    public bool JustBeamed;

    BeamerScript ScriptTarget;

	void Start () {

        if (Target != null)
        {
            ScriptTarget = Target.GetComponent<BeamerScript>();
        }
        JustBeamed = false;
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && Target != null && JustBeamed== false)
        {
            ScriptTarget.JustBeamed = true;

            Beam(collision.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            JustBeamed = false;
        }
    }

    private void Beam(GameObject Go)
    {
        Go.transform.position = Target.transform.position;
    }
}
