/*
 * Component with no fields or behaviour; only its empty constructor is declared.
 */
using UnityEngine;

public class CharacterCrash : MonoBehaviour {
	
	public CharacterCrash()
	{}
	
}
