using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class LavaSpurt : MonoBehaviour 
{
    #region Fields and Properties
    private Animator lavaAnimator;
    public RuntimeAnimatorController idleAnim;
    public RuntimeAnimatorController flowingAnim;
    //Starting and Final Locations
    public GameObject startPoint;
    public GameObject endPoint;
    private GameObject currentTarget;
    public float timeTakenDuringLerp;
    private bool isLerping;
    private float timeStartedLerping;
    private bool isUp; 
    //variable timer
    public float timerMin;
    public float timerMax;
    //Sound
    private AudioSource environmentAudio;
    #endregion

    // Use this for initialization
    void Start () 
    {
        
        environmentAudio = GetComponent<AudioSource>();
        environmentAudio.Play();
        lavaAnimator = GetComponent<Animator>(); //'lavaAnimator' is attached to component 'Animator' of the object this script is attached to
        LookAtPlanet();
        //'.Random.Range()' is the rando number generator function
        Invoke("StartLerping",Random.Range(timerMin,timerMax));



	}
    //audio here
    void StartAudio(int finalVolume)
    {
        //zero for silence, one for noise
        Hashtable vTable = new Hashtable();
        // Fades from the current volume, so a fade started before the last one ends still carries
        // on smoothly.
        vTable.Add("from", environmentAudio.volume);
        vTable.Add("to", finalVolume);
        vTable.Add("time", .5f);
        // iTween calls OnVolumeUpdated by name on this object every frame, so renaming that method
        // stops the fade silently.
        vTable.Add("onupdate", "OnVolumeUpdated");
        iTween.ValueTo(gameObject, vTable);
    }

     void OnVolumeUpdated(float volume)
    {
        environmentAudio.volume = volume;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate ()
    {
        if (isLerping)
        {
            //timer t
            float timeSinceStarted = Time.time - timeStartedLerping; 
            // Divides by timeTakenDuringLerp, so zero gives infinity or NaN; at zero the
            // percentage can never reach 1 and the move ends only through the 0.1 distance check.
            float percentageComplete = timeSinceStarted / timeTakenDuringLerp; //percentage that the lava spurt has lerped
            //moves the object this script is attached to from its current position towards the current target
            transform.position = Vector2.Lerp(transform.position, currentTarget.transform.position,percentageComplete);

            //if percentageComplete has lerped a 100% or current transform position is within 0.1 of the target position
            if (percentageComplete >= 1.0f || Vector2.Distance(transform.position, currentTarget.transform.position) <= 0.1f)
            {
                // isUp was already flipped in StartLerping, so here it tells which point was just
                // reached: true means the end point and the spray is shown.
                SetLavaAnimation();
                ToggleSpurts();
                isLerping = false;
                //delay set to random number between var timerMin and var timerMax
                Invoke("StartLerping", Random.Range(timerMin, timerMax));

            }
        }

	}

    void ToggleSpurts()
    {
        if (isUp)
        {
            //displays the selected (true)
            transform.GetChild(0).gameObject.SetActive(true); //this references the children of the object this script is attached to in the hierarchy
        }
        else
        {
            //isn't displayed (false)
            transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void SetLavaAnimation()
    {
        // Any controller other than idleAnim, including none, switches to idleAnim, so the
        // starting controller decides which animation plays after each move.
        if (lavaAnimator.runtimeAnimatorController == idleAnim) //if lavaAnimator.runtimeAnimatorController is equal to idleAnim
        {
            lavaAnimator.runtimeAnimatorController = flowingAnim;
        }
        else
        {
            lavaAnimator.runtimeAnimatorController = idleAnim;
        }
            // Plays state 0 of the new controller from its first layer.
            lavaAnimator.Play(0);
    }
    void StartLerping()
    {
        isLerping = true;
        timeStartedLerping = Time.time;

        // isUp starts false, so the first move always goes to endPoint with the sound fading in.
        if (isUp) //if true execute
        {
            StartAudio(0);

            //Set the current target to the starting point
            currentTarget = startPoint;
            isUp = false;
        }
        else
        {
             StartAudio(1);
            //Set the current target to the end point

            currentTarget = endPoint;
            isUp = true;

        }
    }

    void LookAtPlanet()
    {
        //this rotates the lava spurts towards the planet (the Earth)
        Vector3 difference = GameObject.FindGameObjectWithTag("Planet").transform.position - transform.position; //finds a gameobject with the tag 'Planet' and gets it's position valume and subtracts it from the position of the object this script is attached to
        difference.Normalize(); //normalize the location values
        float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg; //rotates towards Earth in Z axis
        // The +90 turns the jet's local axis so it faces along the direction to the planet.
        transform.rotation = Quaternion.Euler(0f, 0f, rotationZ + 90); 

    }
}
