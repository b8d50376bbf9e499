/*
 * Fades a tinted plane in and out for night by lerping its _TintColor alpha between 0 and 0.5 over
 * about one second. Start reads the material's tint and fades it out. GoDark shows the plane and
 * darkens it. GoLight fades back and hides the plane, or hides it at once when now is true.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NightOverlay : MonoBehaviour
{
    public GameObject plane;
    
    public Color nightColor;
    
    public NightOverlay()
    {
    }
    
    public virtual void Start()
    {
        nightColor = plane.renderer.material.GetColor("_TintColor");
        StartCoroutine_Auto(GoLight(false));
    }
    
    public virtual IEnumerator GoDark()
    {
        plane.gameObject.active = true;
        float myTime = 0f;
        // The loop ends once time passes 1, so the final alpha set can fall slightly short of 0.5.
        while (myTime <= 1f)
        {
            nightColor.a = Mathf.Lerp(0f, 0.5f, myTime);
            plane.renderer.material.SetColor("_TintColor", nightColor);
            yield return null;
            myTime = myTime + Time.deltaTime;
        }
    }
    
    public virtual IEnumerator GoLight(bool now)
    {
        if (!now)
        {
            float myTime = 0f;
            while (myTime <= 1f)
            {
                nightColor.a = Mathf.Lerp(0.5f, 0f, myTime);
                plane.renderer.material.SetColor("_TintColor", nightColor);
                yield return null;
                myTime = myTime + Time.deltaTime;
            }
        }
        
        // With now set, the plane is hidden without changing the alpha; GoDark starts from 0
        // regardless.
        plane.gameObject.active = false;
    }
}
