/*
 * Holds a barricade's health and shows it as a full, half or zero model, with particles on every
 * hit that leaves it standing. Only barricades whose level equals GameManager.Level stay active.
 */
using UnityEngine;
using System.Collections;

public class barricade : MonoBehaviour
{


    public int level;


    /// <summary>
    /// Set in Start straight to the field, so the setter's collider and model updates don't run at
    /// startup.
    /// </summary>
    float health;

    public float Health
    {
        get { return health; }

        set 
        {
            health = value;

            // Moves the trigger collider 100 units down, so zombies can no longer touch the fallen
            // barricade.
            if (health <= 0) 
            {
                BoxCollider box = this.gameObject.GetComponent<BoxCollider>();
                box.center = new Vector3(box.center.x, -100, box.center.z);
            }

            if (health > 0) 
            {
                GameObject part = Instantiate(particles) as GameObject;

                // The particle copy takes the barricade's x and z but keeps its own prefab height.
                part.transform.position = new Vector3(transform.position.x, part.transform.position.y, transform.position.z);

                part.SetActive(true);
            }

            // With Barricade_health 100, health 60 shows full, 50 shows half and 0 shows zero.
            if (health > GameManager.Instance.Barricade_health * .5f) 
            {
                full.SetActive(true);
                half.SetActive(false);
                zero.SetActive(false);
            }

            else if (health > 0)
            {
                full.SetActive(false);
                half.SetActive(true);
                zero.SetActive(false);
            }

            else 
            {
                full.SetActive(false);
                half.SetActive(false);
                zero.SetActive(true);
            }
        
        }

    }

    // Use this for initialization
    void Start()
    {

        if (level != GameManager.Instance.Level) {
            this.gameObject.SetActive(false);
        }

        health = GameManager.Instance.Barricade_health;

    }

    IEnumerator destroy()
    {
        yield return new WaitForSeconds(1);
        Destroy(this.gameObject);
    }

    void damage()
    {
    }


    public GameObject full;
    public GameObject half;
    public GameObject zero;

    public GameObject particles;
}
