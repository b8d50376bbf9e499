/*
 * Holds one integer upgrade value, 50 unless changed on the component.
 */
using UnityEngine;

[System.Serializable]
public class CastleUpgrade : MonoBehaviour
{
	public int upgradeValue = 50;
}
