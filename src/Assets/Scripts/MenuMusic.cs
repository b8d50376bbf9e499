/*
 * Keeps a single MenuMusic alive: Awake destroys the game object of any later copy.
 */
using UnityEngine;

[System.Serializable]
public class MenuMusic : MonoBehaviour {

	public static MenuMusic instance;
	public virtual void Awake(){
		if(!instance)
			instance = this;
		else
			Destroy(this.gameObject);
	}
	public virtual void Main(){}
}
