/*
 * Switches a beam on and off, swapping the Animator's controller (animations[0] when off,
 * animations[1] when on) and showing its second child only while on. The Animator stays disabled
 * from Start until the first activation. AddHuman parents a human to the beam only while it is on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BeamControls : MonoBehaviour
{
    private bool isActive;

    public List<RuntimeAnimatorController> animations;

    GameObject currentHuman;
    void Start()
    {
        isActive = false;
        GetComponent<Animator>().enabled = false;
    }

    public bool IsBeamActive()
    {
        return isActive;
    }
    public void SetBeamActive(bool value)
    {
        isActive = value;
        if (!isActive)
        {
            GetComponent<Animator>().runtimeAnimatorController = animations[0];
            transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().runtimeAnimatorController = animations[1];
            transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    public void AddHuman(GameObject human)
    {
        if (isActive)
        {
            human.transform.parent = transform;
        }
    }
}
