/*
 * Clones Button_prefab once per GameManager level and gives each clone its index; current_brief
 * stays -1 until a button is pushed.
 */
using UnityEngine;
public class Level_Buttons : MonoBehaviour {

	public GameObject Button_prefab;
	public int current_brief = -1;


	void Start () 
	{ 
		for (int i = 0; i <  GameManager.Instance.Levels.Length; i ++) 
		{
			GameObject button = Instantiate (Button_prefab) as GameObject;
			Level   level = button.GetComponent<Level> ();
			
			level.currentlevel = i;
			button.transform.SetParent(Button_prefab.transform.parent);
			button.SetActive(true);			
		}
	}
}
