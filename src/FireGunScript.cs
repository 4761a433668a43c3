/*
 * Loops a fire animation. After a 4 second delay the animation object is shown for the length of
 * its clip, then hidden for 5 seconds, and the two coroutines keep starting each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireGunScript : MonoBehaviour {

    public GameObject AnimationObject;
    public AnimationClip AnimClip;

    float Intervall = 5f;

    void Start()
    {
        float TimeStart = 4f;

        StartCoroutine(StartAnimation(TimeStart));
    }


    private IEnumerator StartAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        AnimationObject.SetActive(true);

        yield return new WaitForSeconds(AnimClip.length);

        StartCoroutine(StopAnimation());


    }

    private IEnumerator StopAnimation()
    {

        AnimationObject.SetActive(false);

        yield return new WaitForSeconds(Intervall);

        StartCoroutine(StartAnimation(0f));

    }





}
