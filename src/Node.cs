using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A waypoint of the boss ship (tagged "Node"); closestNodes are the neighbours it can move on to.
/// </summary>
public class Node : MonoBehaviour
{
	public List<GameObject> closestNodes = new List<GameObject>();
}
