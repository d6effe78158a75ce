/*
 * Removes a given tooltip GameObject through Unity's Destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public void DestroyTooltip(GameObject tooltip) {
        Destroy(tooltip);
    }
}
