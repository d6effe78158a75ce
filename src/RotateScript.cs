/*
 * Spins this object about its z axis every physics step, with a direction picked at random once in
 * Start.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour
{

    private float   speed;
    public bool isPlanet;
    void Start(){
        // The integer roll is 0 to 99, so 49 of 100 rolls give +2.
        if(Random.Range(0,100)>50){
          speed=2.0f;
        }else{
            speed=-2.0f;
        }

    }
    void FixedUpdate()
    {
        if(isPlanet){
            transform.Rotate(Vector3.forward * (speed)*Time.deltaTime); 
        }else{
        // Without deltaTime, this turns 2 degrees per physics step.
        transform.Rotate(Vector3.forward * (speed)); 
        }
        
    }

   

}
