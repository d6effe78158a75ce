/*
 * The scroll wheel scales a UI holder between minZoom and maxZoom. On frames where the scale
 * changes, every Resource-tagged human re-reads its positions and is flagged isMovingCam. On
 * unchanged frames the flag is cleared. Humans are collected 0.1 seconds after Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Zoom : MonoBehaviour 
{
	public float minZoom;
	public float maxZoom;
	public float sensitivity;
	public RectTransform uiHolder;

	Ray ray;
	RaycastHit hit;

	List<GameObject> humans = new List <GameObject>();

	float currentZoom;

	bool hasChanged;

	void Start()
	{
		Invoke("FindHumans", 0.1f);
	}
	
	void Update()
	{
		//CAMERA ZOOM
		float zoom = (uiHolder.transform.localScale.x);
		
		// Scrolling up raises the scale by the axis value times sensitivity; for example, 0.1 with
		// sensitivity 2 adds 0.2 before clamping.
		zoom -= (-Input.GetAxis("Mouse ScrollWheel")) * sensitivity;
		
		zoom = Mathf.Clamp(zoom, minZoom, maxZoom);
		
		uiHolder.transform.localScale = new Vector3(zoom, zoom, 1);

		if(zoom != currentZoom)
		{
			MakeHumansGetCoordinates();
		}else{
			LetHumansWalkAgain();
		}
		currentZoom = zoom;
	}

	void MakeHumansGetCoordinates()
	{
		foreach(GameObject human in humans)
		{
			// Skips humans that have been destroyed since they were collected.
			if(human)
			{
				human.GetComponent<HumanResource>().GetPositions();
				human.GetComponent<HumanResource>().isMovingCam = true;
			}
		}
	}

	void LetHumansWalkAgain()
	{
		foreach(GameObject human in humans)
		{
			if(human)
			{
				human.GetComponent<HumanResource>().isMovingCam = false;
			}
		}

	}

	void FindHumans()
	{
		GameObject[] humanObjects = GameObject.FindGameObjectsWithTag("Resource");

		foreach(GameObject human in humanObjects)
		{
			humans.Add(human);
		}

		MakeHumansGetCoordinates();
	}
}
