/*
 * Each spawner waits a random 0.01 to 1 s, then every 0.5 to 2 s moves the pool's first zombie to
 * one of its spawn points and activates it. The spawn point differs from the last one used
 * whenever there is more than one. It spawns in survival mode, or while the remaining kills exceed
 * Zombies_count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Spawner : MonoBehaviour {
 

	public Transform[] Spawn_Points;

	private int Current_point = -1;
	private int New_Point = -1;

	private Vector3 position = Vector3.zero;
	
	IEnumerator Start()
	{
		yield return new WaitForSeconds(Random.Range(0.01f, 1));
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(0.5f, 2));

			if (GameManager.Instance.Pool.Count > 0)
			{ 			

				if (GameManager.Instance.survival || GameManager.Instance.kills_goal - GameManager.Instance.Kills > GameManager.Instance.Zombies_count)
				{		
					while (New_Point == Current_point && (Current_point < 0 || Spawn_Points.Length > 1))
					{
						// Produces 0..Length-1 and waits a frame per retry until it differs from
						// the last point, when there is more than one.
						New_Point = (int)(Random.Range(0.0f, (100 * Spawn_Points.Length)-1) / 100);
						yield return null;
					}
					Current_point = New_Point;
					// Keeps the point's x and z but fixes the height at 0.8.
					position = new Vector3(Spawn_Points[Current_point].position.x , 0.8f , Spawn_Points[Current_point].position.z );

					GameManager.Instance.Pool[0].transform.position = position; 
					GameManager.Instance.Pool[0].SetActive(true);
				}
				
			}

		}
	}

}
