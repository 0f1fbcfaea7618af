/*
 * Loading screen: one frame after it opens it starts loading scene 1 in the background. It shows a
 * random phrase every 3 s, and Update sets the slider to 100 times the load progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Text_Random : MonoBehaviour {

    public string[] phrases;
    public Text text;

    public Slider progressbar;
    AsyncOperation async;
 
    IEnumerator Start()
    {
        progressbar.value = 0;
        yield return null;
        async = Application.LoadLevelAsync(1);

        while (true)
        {
            text.text = phrases[Random.Range(0, phrases.Length)];
                  
            yield return new WaitForSeconds(3);
        }
    }

    void Update()
    {
        if (async != null)
        {
            progressbar.value = 100 * async.progress;
        }
    }

}
