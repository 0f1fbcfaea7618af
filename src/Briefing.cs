/*
 * Briefing panel for a chosen level: while it is shown it hides the top and bottom panels and
 * buttons, and brings them back when it is hidden.
 */
using UnityEngine;
public class Briefing : MonoBehaviour {
 
    public GameObject Toppanel;
    public GameObject Bottompanel;
    public GameObject Buttons;

	public Camera levelcamera;
	public Level_Buttons controlscript;
	public GameObject popcontol;

	void OnEnable () 
	{		
		Toppanel.SetActive(false);
		Bottompanel.SetActive(false);
		Buttons.SetActive(false);
	}

	void OnDisable () 
	{		
		Toppanel.SetActive(true);
		Bottompanel.SetActive(true);
		Buttons.SetActive(true);
	}


	void Close () 
	{

		gameObject.SetActive(false);
	}


	void Play () 
	{		
		levelcamera.gameObject.SetActive(false);
		// Passes the zero-based level index that Level.push stored in current_brief.
		popcontol.SendMessage("LoadLevel", controlscript.current_brief);

	}




}
