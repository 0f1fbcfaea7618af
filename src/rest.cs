/*
 * now() locks the button, shows a loading label and passes complete to popcontol's "now" handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class rest : MonoBehaviour
{

    public Text label;

    public GameObject popcontol;

    public bool complete;
    public Button button;

    void now()
    {
        button.interactable = false;
        label.text = "loading...";
        popcontol.SendMessage("now", complete);
    }

}
