/*
 * Destroys its own GameObject one second after Start.
 */
using UnityEngine;
using System.Collections;

public class destroyer : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
	}
	
	
}
