/*
 * Places and sizes the attached camera once by screen width, moving from 1.55 and 1.3 at 854 to
 * 1.94 and 1.7 at 640; a 600-high screen counts as 640.
 */
using UnityEngine;

public class InitByScreenSize : MonoBehaviour
{
    void Start()
    {
        int screenWidth = UIFrmBase.normalScreenWidth;
        if (UIFrmBase.normalScreenHeight == 600)
        {
            screenWidth = 640;
        }

        float mx = Mathf.InverseLerp(854, 640, screenWidth);
        float height = Mathf.Lerp(1.55f, 1.94f, mx);
        float orthographicSize = Mathf.Lerp(1.3f, 1.7f, mx);

        transform.localPosition = new Vector3(0, height, -5);
        camera.orthographicSize = orthographicSize;
        enabled = false;
    }
}
