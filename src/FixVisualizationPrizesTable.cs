using UnityEngine;

/// <summary>
/// A strange trick specified by designers to push the prizes table in the screen since we do not have a prizes table scene in our game
/// </summary>
public class FixVisualizationPrizesTable : MonoBehaviour
{
    Animator animator;
    bool isShownLastTime;

    // Use this for initialization
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        // Acts only when the parameter changes; isShownLastTime starts false, so nothing is
        // written until isShown first turns true.
        if (animator.GetBool("isShown") != isShownLastTime)
        {
            Vector3 vt = transform.localPosition;

            //push it to the back if it's shown
            //restore it otherwise
            if (animator.GetBool("isShown"))
            {
                // Absolute depths replace any other z value set on this object.
                vt.z = -5;
            }
            else
            {
                vt.z = 0;
            }

            transform.localPosition = vt;

            isShownLastTime = animator.GetBool("isShown");
        }
    }
}
