/*
 * Makes a one-way passage. While a Player-tagged object is inside this trigger, the blocking
 * ObjectCollider is switched off; it comes back on when that object leaves.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnewayScript : MonoBehaviour {

    public GameObject ObjectCollider;

    void Start()
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {

        if (collision.gameObject.CompareTag("Player"))
        {
            ObjectCollider.SetActive(false);
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            ObjectCollider.SetActive(true);
        }


    }


}
