using UnityEngine;

public class RandomStartAnimator : MonoBehaviour
{

    private Animator currentAnim;
    // Start is called before the first frame update
    void Start()
    {
        currentAnim = this.GetComponent<Animator>();
        // Random 0 to 0.8 second delay keeps identical animators out of step.
        Invoke("EnableAnimator",Random.Range(0.0f,0.8f));
        
    }

    void EnableAnimator(){
        currentAnim.enabled=true;
    }
 
}
