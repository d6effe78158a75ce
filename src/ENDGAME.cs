using UnityEngine;

public class ENDGAME : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	public void loadScene(string name)
	{
		// The countdown value read by the boss achievement checks is reset before the scene
		// changes.
		PlayerPrefs.SetInt("countdown" , 0);
		Application.LoadLevel(name);
	}
}
