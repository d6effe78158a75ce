/*
 * Shows the key bound at index keyNumber of the Rebindable Manager's list in this object's first
 * child Text, spelling out the two main mouse buttons.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class Keybinding : MonoBehaviour {
	public string keyName;
	public int keyNumber;
	
	private Text keytext;
	public RebindableData rebindableManager;
	
	public List<RebindableKey> rebindKeys;
	
	void Start () {
		keytext = transform.GetChild(0).GetComponent<Text>();
		
		rebindableManager = GameObject.Find("Rebindable Manager").GetComponent<RebindableData>();
		rebindKeys = rebindableManager.GetCurrentKeys();
		
		GetKey();
	}
	
	public void GetKey () {
		keytext.text = rebindKeys[keyNumber].input.ToString();
		
		if (keytext.text.Equals("Mouse0")) {
			keytext.text = "left click";
		}
		if (keytext.text.Equals("Mouse1")) {
			keytext.text = "right click";
		}
	}
}
