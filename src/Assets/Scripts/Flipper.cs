using UnityEngine;

/// <summary>
/// Script which makes the flipper go up and down a little bit, while applying torque to the ball.
/// </summary>
public class Flipper : MonoBehaviour {

    /// <summary>
    /// Angle of the flipper, in degrees.
    /// </summary>
    public float Angle = 20;
    /// <summary>
    /// Is this a left flipper (true) or a right flipper (false).
    /// isLeft decides which button moves the flipper and in which direction its spring turns it.
    /// </summary>
    public bool isLeft = true;
    
    /// <summary>
    /// computed at start. If isLeft, it will be "LeftFlipper", and if !isLeft, it will be "RightFlipper". Used to determine which button will move the flipper.
    /// </summary>
    private string theButton;
    /// <summary>
    /// Simple bool which stores whether or not the flipper is currently in the up position, or in the down position.
    /// </summary>
    private bool isOn;
    /// <summary>
    /// Stores whether or not the button which causes the flipper to move is being held down.
    /// </summary>
    private bool setToOn;
    /// <summary>
    /// Reference to the hinge joint component in the start function.
    /// </summary>
    private HingeJoint hingeJoint;
    /// <summary>
    /// Reference to the rigidbody in the start function.
    /// </summary>
    private Rigidbody rigidbody;
    /// <summary>
    /// Reference to the audioSource on this gameobject in the start function.
    /// </summary>
    private AudioSource audioSource;

	void Start () {
        //initialize the button, giving left flippers the left button, and right flippers the right button.
        theButton = isLeft ? "LeftFlipper" : "RightFlipper";
        //get component references
        hingeJoint = GetComponent<HingeJoint>();
        rigidbody = GetComponent<Rigidbody>();
        //We set the fliper's spring target position, based on which side this flipper is set to.
        JointSpring spring = hingeJoint.spring;
        // The resting target is +Angle for a left flipper and -Angle for a right one, and the
        // pressed target uses the opposite sign.
        spring.targetPosition = isLeft ? Angle : -Angle;
        hingeJoint.spring = spring;
        //get the audio source and set the volume a little bit lower.
        audioSource = GetComponent<AudioSource>();
        // AudioListener.volume is global, so this sets the volume for the whole game, not just
        // this flipper's source.
        AudioListener.volume = 0.25f;
	}

    /// <summary>
    /// Update only records the button into setToOn, so input is read every frame while the joint
    /// and torque changes run at physics rate.
    /// </summary>
    void FixedUpdate()
    {
        //if we're set to be "on" (pressed) but we're not actually on yet
        if(setToOn && !isOn)
        {
            //I'm taking note that we're on now
            isOn = true;
            //I force the rigidbody to wake up, so the flipper doesn't lag behind the input.
            rigidbody.WakeUp();
            //We set the target position of the flipper, setting a raise or lower command
            JointSpring spring = hingeJoint.spring;
            spring.targetPosition = isLeft ? -Angle : Angle;
            hingeJoint.spring = spring;
            //We play the "ding!" noise.
            audioSource.Play();
            //We add a little bit of torque to the flipper, so that it kinda pushes the ball nicely. Also feels cool.
            float baseAngle = isLeft ? -Angle : Angle;
            // The torque has the same sign as the new target, e.g. Angle 20 on a left flipper
            // gives -0.2 around Y.
            rigidbody.AddTorque(new Vector3(0, baseAngle / 100, 0));
            //We wake the rigidbody up one more time.
            rigidbody.WakeUp();
        }

        //Have to handle the OFF position, too! This is basically a 'reverse the process and set all the variables to their opposite values'
        if(!setToOn && isOn)
        {
            isOn = false;
            rigidbody.WakeUp();
            JointSpring spring = hingeJoint.spring;
            spring.targetPosition = isLeft ? Angle : -Angle;
            hingeJoint.spring = spring;
            audioSource.Play();
            // The release torque mirrors the press torque and pushes back toward the resting
            // position.
            float baseAngle = isLeft ? Angle : -Angle;
            rigidbody.AddTorque(new Vector3(0, baseAngle / 100, 0));
            rigidbody.WakeUp();
        }
    }



    void Update()
    {
        setToOn = Input.GetButton(theButton);
    }

}
