using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts down the seconds before a planet trip starts, then hides and makes the ship targetable.
/// On a planet with a tutorial, TutorialMessage activates it and starts the count when the
/// conversation ends; otherwise it starts itself.
/// </summary>
public class Countdown : MonoBehaviour
{
	public int seconds = 3;

	Text countdownText;
	bool counting;

	void Start()
	{
		countdownText = GetComponent<Text>();
		countdownText.text = seconds.ToString();
	}

	void Update()
	{
		// A conversation on screen holds the count until it closes; a closing message that carries
		// this countdown has already started it.
		if(!counting && !GameObject.FindGameObjectWithTag("Conversation"))
		{
			counting = true;
			if(!IsInvoking("DecrementTime"))
			{
				Invoke("DecrementTime", 1F);
			}
		}
	}

	void DecrementTime()
	{
		seconds--;
		countdownText.text = seconds.ToString();
		if(seconds <= 0)
		{
			gameObject.SetActive(false);
			GameObject.FindGameObjectWithTag("Player").GetComponent<ShipStats>().SetTargetable();
		}
		else
		{
			Invoke("DecrementTime", 1F);
		}
	}
}
