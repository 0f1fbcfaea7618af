using UnityEngine;
public class Level_Buttons : MonoBehaviour {

	public GameObject Button_prefab;
	/// <summary>
	/// Stays -1 until a level button is pressed.
	/// </summary>
	public int current_brief = -1;


	void Start () 
	{ 
		for (int i = 0; i <  GameManager.Instance.Levels.Length; i ++) 
		{
			// One button per entry in Levels. Each clone gets its index and joins the prefab's
			// parent.
			GameObject tmp = Instantiate (Button_prefab) as GameObject;
			Level   tmppoints = tmp.GetComponent<Level> ();
			
			tmppoints.currrenlevel = i;
			tmp.transform.SetParent(Button_prefab.transform.parent);
			tmp.SetActive(true);			
		}
	}
}
