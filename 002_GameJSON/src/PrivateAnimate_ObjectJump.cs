/*
 * Makes an object hop in place. Velocity starts at initVelocity and drops by constantDecceleration
 * each second, moving the object up and enlarging it while positive, then down and shrinking it
 * while negative. When downward speed exceeds the starting speed, the object snaps back to its
 * recorded position and scale and bounces again at 70% of the speed, until numOfBounce runs out
 * and the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivateAnimate_ObjectJump : MonoBehaviour {
    public float constantDecceleration;
    public float initVelocity;
    public float velocity;
    public Transform myT;
    public int numOfBounce;
    public Vector3 oriPos;
    public Vector3 oriScale;
    
    // Use this for initialization
    void Awake()
    {
        // Idle until Init enables it; the rest pose is captured here.
        this.enabled = false;
        myT = transform;
        oriPos = myT.position;
        oriScale = myT.localScale;
    }
    
    public void Init(float initVelocity, float constantDecceleration, int numOfBounce = 2)
    {
        this.enabled = true;

        this.constantDecceleration = constantDecceleration;
        this.initVelocity = initVelocity;
        this.velocity = initVelocity;
        this.numOfBounce = numOfBounce;
    }

    // Update is called once per frame
    void Update()
    {
        velocity -= constantDecceleration * Time.deltaTime;

        // Example: initVelocity 10 and deceleration 40 pass -10 just after 0.5 seconds, ending one
        // bounce.
        if (velocity * -1 > initVelocity)
        {
            myT.position = oriPos;
            myT.localScale = oriScale;

            if (--numOfBounce <= 0)
            {
                // Removes only this component, not the GameObject.
                Destroy(this);

                return;
            }
            else
            {
                initVelocity *= 0.7f;
                velocity = initVelocity;
            }
        }

        myT.position = new Vector3(myT.position.x, myT.position.y + velocity * Time.deltaTime, myT.position.z);
        myT.localScale *= 1 + velocity * 0.2f * Time.deltaTime;
    }
}
