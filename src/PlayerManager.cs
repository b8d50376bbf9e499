/*
 * Gives static access to the two CastlePlayer references set on the first PlayerManager instance.
 * It maps an ePlayerType to its player and any player to its opponent.
 */
using UnityEngine;
using System;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class PlayerManager : MonoBehaviour
{
	public static PlayerManager instance;

	public CastlePlayer player1;
	public CastlePlayer playerAI;

	public void Awake()
	{
	if (!instance) instance = this;
	}

	public static CastlePlayer GetPlayer( ePlayerType pType )
	{
	CastlePlayer p = null;
	switch( pType )
	{
	case ePlayerType.PLAYER1:
	p = instance.player1;
	break;

	case ePlayerType.AI:
	p = instance.playerAI;
	break;

	} // end SWITCH

	return p;
	}

	public static CastlePlayer GetEnemy( CastlePlayer p )
	{
	CastlePlayer enemy = null;

	// Anything other than player1, null included, gets player1 as its enemy.
	if (p == instance.player1)
	{
	enemy = instance.playerAI;
	}
	else
	{
	enemy = instance.player1;
	}

	return enemy;
	}

} // end Classs
