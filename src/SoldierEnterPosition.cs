/*
 * On Start, drops this object straight down onto the terrain layer if a downward ray hits it. It
 * then registers that position as the reinforcement point of the matching player, if one exists.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class SoldierEnterPosition : MonoBehaviour
{
	public ePlayerType playerType;

	public void Start()
	{
	RaycastHit hit = new RaycastHit();
	Vector3 raydir = Vector3.up;

	if (Physics.Raycast(transform.position, -raydir, out hit, Mathf.Infinity, 1 << LevelManager.TERRAIN_LAYER))
	{
	transform.position = hit.point;
	}

	CastlePlayer p = PlayerManager.GetPlayer( playerType );

	if (p) p.SetReinforcementPos( transform.position );
	}

} // end Classs
