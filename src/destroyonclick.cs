/*
 * Shows the level goal and, once any key is pressed, fades the text and its background out and
 * hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class destroyonclick : MonoBehaviour
{

    public Text goal;
    public Image goalback;

    bool fade = false; 

	// Use this for initialization

    void Start()
    {
        // survival_time is multiplied by 60 for display, so 2 is shown as "survive 120 seconds".
        goal.text = (GameManager.Instance.survival) ? "survive " + GameManager.Instance.survival_time * 60 + 
            " seconds" : "kill " + GameManager.Instance.kills_goal + " zombies";
    }

	void Update () 
    {

        if (Input.anyKey)
        {
            fade = true;
            
        }


        if (fade) 
        {
            // Alpha falls one unit per second, so full opacity fades out in about a second.
            goal.color -= new Color(0, 0, 0, 1) * Time.deltaTime;
            goalback.color -= new Color(0, 0, 0, 1) * Time.deltaTime;
        }

        if (fade) 
        {
            if (goalback.color.a <= 0)
            {
                if (goal.color.a <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }

	}

}
