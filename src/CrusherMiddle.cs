using UnityEngine;
using System.Collections.Generic;

public class CrusherMiddle : MonoBehaviour
{
    [HideInInspector]
    private bool shouldStop;
    public List<BoxCollider2D> smashCols = new List<BoxCollider2D>();

    private BoxCollider2D col;

    void Start()
    {
        shouldStop = true;
        col = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// While it overlaps both crushers, both get ChangeForce on every physics step. smashCols
    /// needs two entries, each with a Crusher component.
    /// </summary>
    void FixedUpdate()
    {
        if (col.bounds.Intersects(smashCols[0].bounds))
        {
            if (col.bounds.Intersects(smashCols[1].bounds))
            {
                smashCols[0].GetComponent<Crusher>().ChangeForce();
                smashCols[1].GetComponent<Crusher>().ChangeForce();
            }
        }
    }
}
