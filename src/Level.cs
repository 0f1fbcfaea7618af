/*
 * One button on the level map, placed over its level's world position as seen by the level camera
 * and scaled to the screen width. A locked level gets a grey, non-interactive button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : MonoBehaviour {
	
	public int currentlevel;
	public Button levelbutton;
	public Text leveltext;
	
	public Camera levelcamera;


	[Header("                       Brief")]
	public Level_Buttons controlscript;
	public GameObject Brief;
	public Text Level_Name;
	public Text Description;
	
	
	
	void Start () 
	{	
		RectTransform rect = gameObject.GetComponent<RectTransform>(); 
		rect.anchoredPosition = levelcamera.WorldToScreenPoint(GameManager.Instance.Levels[currentlevel].position);
		// With a 1280-pixel-wide screen the button is 160 px square and the font size is 32.
		rect.sizeDelta =  new Vector2(Screen.width/8f, Screen.width/8f);
		leveltext.fontSize = Screen.width/40;		

		if (GameManager.Instance.Levelaccess[currentlevel])
		{
			levelbutton.interactable = true;
		} else
		{
			levelbutton.interactable = false;
			leveltext.color = Color.gray;
		}

		leveltext.text = GameManager.Instance.Levelnames[currentlevel];

		
	}

	/// <summary>
	/// Fills the briefing panel and records this index for Briefing.Play.
	/// </summary>
	void push () 
	{		

		controlscript.current_brief = currentlevel;
		Level_Name.text = GameManager.Instance.Levelnames[currentlevel];
		Description.text = GameManager.Instance.LevelBrief[currentlevel];
		Brief.SetActive(true);

	}



	
}
