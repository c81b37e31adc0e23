/*
 * Displays frame rate as frames counted divided by time elapsed, recomputed and reset once more
 * than half a second has accumulated.
 */
using UnityEngine;

public class VelnetraShowFps : MonoBehaviour
{
    string currFps = string.Empty;

    Rect curRect = new Rect(10, 350, 100, 50);

    private float deltaTime;

    private int count;

    private float AllTime = 0.5f;

    void OnGUI()
    {
        GUI.Label(curRect, currFps);
    }

    void Update()
    {
        deltaTime += Time.deltaTime;
        ++count;
        if (deltaTime > AllTime)
        {
            currFps = (count / deltaTime).ToString("f2");
            deltaTime = 0;
            count = 0;
        }
    } 
}
