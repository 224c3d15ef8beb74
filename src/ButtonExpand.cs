using UnityEngine;
using UnityEngine.UI;

public class ButtonExpand : Button
{

    Vector3 origScale;
    bool pressed;
    float s = 1.0f;

    void Start()
    {
       
    }

    public void Update()
    {
        if (IsPressed() && !pressed)
        {
            LeanTween.value(gameObject, SetS, s, 1.1f, 0.3f).setEaseOutExpo();
            pressed = true;
        }

        if (!IsPressed() && pressed)
        {
            LeanTween.value(gameObject, SetS, s, 1.0f, 0.3f).setEaseOutExpo();
            pressed = false;
        }

        transform.localScale = Vector3.one * s;
    }

    public void SetS(float val)
    {
        s = val;
    }
}
