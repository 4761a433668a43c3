/*
 * Fits the main camera to the screen's shape once at Start. Variante1 letterboxes or pillarboxes
 * the viewport, and Variante2 enlarges the orthographic size; if both flags are set, both run.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {

    public bool use2;
    public bool use1;

    public float targetAspectRatio1;
    public float targetAspectRatio2;
    Camera camera;


	void Start () {

        camera = Camera.main;

        if (use2)
        { 
            Variante2();
        }
        if (use1)
        {
            Variante1();
        }


        

    }

    /// <summary>
    /// Keeps the visible area at targetAspectRatio1 : targetAspectRatio2. Example: a 16:9 target
    /// (1.778) on a 4:3 screen (1.333) gives scaleheight 0.75, so the rect is full width, 0.75 high
    /// and starts at y 0.125, leaving bars above and below. A wider screen gives scaleheight above
    /// 1 and side bars instead.
    /// </summary>
    private void Variante1()
    {    

        float AspectRatiosFactor =  targetAspectRatio1 / targetAspectRatio2;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / AspectRatiosFactor;

            if (scaleheight < 1.0f)
            {
                Rect rect = camera.rect;

                rect.width = 1.0f;
                rect.height = scaleheight;
                rect.x = 0;
                rect.y = (1.0f - scaleheight) / 2.0f;

                camera.rect = rect;
            }
            else // add pillarbox
            {
                float scalewidth = 1.0f / scaleheight;

                Rect rect = camera.rect;

                rect.width = scalewidth;
                rect.height = 1.0f;
                rect.x = (1.0f - scalewidth) / 2.0f;
                rect.y = 0;

                camera.rect = rect;
            }
        
    }

    private void Variante2()
    {


        float AspectRatiosFactor = targetAspectRatio1 / targetAspectRatio2;
        float windowaspect = (float)Screen.width / (float)Screen.height;
        float scaleheight = windowaspect / AspectRatiosFactor;

        if (scaleheight < 1f)
        {

            camera.orthographicSize = camera.orthographicSize / (scaleheight);

        }



    }
}
