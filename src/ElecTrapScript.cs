/*
 * Switches an electricity effect and its collider on and off without end. Both start off for 2
 * seconds, then stay on for 5 and off for 5 in turn, each coroutine starting the other when its
 * wait ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElecTrapScript : MonoBehaviour {

    public GameObject Electricity;
    public GameObject Collider;
    
    float Intervall = 5f;

    void Start()
    {
        float TimeStart = 2f;
        StartCoroutine(StopElec(TimeStart));
    }

    private IEnumerator StopElec(float seconds)
    {

        Electricity.SetActive(false);
        Collider.SetActive(false);

        yield return new WaitForSeconds(seconds);

        StartCoroutine(StartElec(Intervall));

    }

    private IEnumerator StartElec(float seconds)
    {

        Electricity.SetActive(true);
        Collider.SetActive(true);

        yield return new WaitForSeconds(seconds);

        StartCoroutine(StopElec(Intervall));

    }
}
