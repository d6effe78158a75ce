/*
 * Tracks whether a shield is up and brings it down in one of two ways: DecrementFort is called
 * until fortNum reaches zero, or every entry in generators becomes null. Destroyed Unity objects
 * compare equal to null. Going down clears isActive, which stops the per-frame check, then removes
 * the collider, swaps in the anima controller and hides the first child.
 */
using UnityEngine;
using System.Collections.Generic;

public class planetshield : MonoBehaviour
{
    public bool isActive = false;
    public List<GameObject> generators;
    public RuntimeAnimatorController anima;

    /// <summary>
    /// Starts at 4, so the fourth DecrementFort call brings the shield down.
    /// </summary>
    private int fortNum = 4;
    void Start()
    {
        isActive = true;        
    }

    void Update()
    {
        if(isActive)
        {
            CheckIfDown(); 
        }
    }

    public void DecrementFort()
    {
        fortNum--;
        if (fortNum <= 0)
        {
            isActive = false;
            PlayDeathAnim();
        }
    }

    void CheckIfDown()
    {
        int NullCounter = 0;
        
        for(int i = 0; i < generators.Count; i++)
        {
            if(generators[i] == null)
            {
                NullCounter++;
            }
        }
        // An empty generators list also matches (0 == 0), so the shield goes down on the first
        // Update.
        if(NullCounter == generators.Count)
        {
            isActive = false;
            PlayDeathAnim();
        }
    }

    void PlayDeathAnim()
    {
        Destroy(gameObject.GetComponent<CircleCollider2D>());
        GetComponent<Animator>().runtimeAnimatorController = anima;
        GetComponent<Animator>().Play(0);
        // Requires the object to have at least one child.
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
