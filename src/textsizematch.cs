/*
 * Waits each frame until the parameters Text has a best-fit size, then gives this object's Text
 * that same size so both match.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class textsizematch : MonoBehaviour
{

    // Use this for initialization
    public Text parameters;

    IEnumerator Start()
    {
        while (parameters.cachedTextGenerator.fontSizeUsedForBestFit == 0)
        {
            yield return null;
        }

        Text stats = gameObject.GetComponent<Text>();
        stats.fontSize = parameters.cachedTextGenerator.fontSizeUsedForBestFit;
    } 
}
