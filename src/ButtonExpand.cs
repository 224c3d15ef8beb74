/*
 * A Button that eases up to 1.1 times its size while held and back to 1 on release, each over 0.3
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonExpand : Button
{

    Vector3 origScale;
    bool pressed;
    float scale = 1.0f;

    void Start()
    {
       
    }

    public void Update()
    {
        // pressed keeps the last seen state, so each press or release starts one tween from the
        // current scale instead of one per frame.
        if (IsPressed() && !pressed)
        {
            LeanTween.value(gameObject, SetScale, scale, 1.1f, 0.3f).setEaseOutExpo();
            pressed = true;
        }

        if (!IsPressed() && pressed)
        {
            LeanTween.value(gameObject, SetScale, scale, 1.0f, 0.3f).setEaseOutExpo();
            pressed = false;
        }

        // This is written every frame, so it overrides any other change to localScale.
        transform.localScale = Vector3.one * scale;
    }

    public void SetScale(float pScale)
    {
        scale = pScale;
    }
}
