/*
 * On Awake, deactivates every object in List.
 */
using UnityEngine;

public class hide : MonoBehaviour {

    public GameObject[] List;
    // Use this for initialization

	void Awake () {
        foreach(GameObject x in List){
            x.SetActive(false);
        }
	}



}
