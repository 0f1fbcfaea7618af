/*
 * On each enable, hides itself when the player's health is below treshold.
 */
using UnityEngine;

public class stars : MonoBehaviour
{

    public int treshold;

    void OnEnable()
    {
        if (GameManager.Instance.Player_health < treshold)
        {
            gameObject.SetActive(false);
        }
    }

}
