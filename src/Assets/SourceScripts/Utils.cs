using UnityEngine;


public class Utils : MonoBehaviour 
{
	//wraps an angle once by 360 degrees, then clamps it between min and max
	public static float ClampAngle(float angle,float min,float max)
	{
		// Only one wrap: -400 becomes -40, but -800 becomes -440.
		if(angle <-360) angle += 360;
		if (angle >360) angle -=360;
		return Mathf.Clamp (angle,min,max);
	}
}
