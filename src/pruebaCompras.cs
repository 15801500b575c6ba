/*
 * On Start, copies the inspector-set upgrade levels and character flags into the
 * SGamePackageSaveNew singleton, replacing whatever values it held, so a scene starts with those
 * purchases applied.
 */
using UnityEngine;

public class pruebaCompras : MonoBehaviour {
	public int turboLevel;
	public int bulletTimeLevel;
	public int startTurboLevel;
	public int magnetLevel;
	public bool runningElly;
	public bool runningPato;
	// Use this for initialization
	void Start () {

		SGamePackageSaveNew.GetInstance().turboLevel = turboLevel;
		SGamePackageSaveNew.GetInstance().bulletTimeLevel = bulletTimeLevel;
		SGamePackageSaveNew.GetInstance().startTurboLevel = startTurboLevel;
		SGamePackageSaveNew.GetInstance().magnetLevel = magnetLevel;
		SGamePackageSaveNew.GetInstance().runningElly = runningElly;
		SGamePackageSaveNew.GetInstance().runningPato = runningPato;

	
	}
}
