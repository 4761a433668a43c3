/*
 * Plays the collect effect: StartMovement enlarges the object 1.4 times and sets a speed. Update
 * then glides it at 0.5 units per second toward the point one unit above its Start position.
 */
using UnityEngine;

public class CollectedScript : MonoBehaviour {

    Vector3 posTarget;
    float speed;


    void Start()
    {
        speed = 0f;
        posTarget = gameObject.transform.position + new Vector3(0f, 1f, 0f);
    }

    void Update()
    {
        if (speed == 0f)
        {
            return;
        }

        float Ds = speed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, posTarget, Ds);

    }

    public void StartMovement()
    {

        Vector3 v = transform.localScale;
        float f = 1.4f;
        transform.localScale = new Vector3 (v.x * f, v.y * f, 0f);
        speed = 0.5f;
    }
}
