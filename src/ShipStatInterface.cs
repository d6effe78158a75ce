using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mothership icon (tagged "Ship Icons") showing one saved ship stat in its Text.
/// </summary>
public class ShipStatInterface : MonoBehaviour
{
	public string key;

	void Start()
	{
		UpdateInformation();
	}

	public void UpdateInformation()
	{
		// Looked up here because DockingBay may call this before Start has run.
		GetComponent<Text>().text = PlayerPrefs.GetInt(key).ToString();
	}
}
