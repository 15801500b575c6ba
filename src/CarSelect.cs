/*
 * Shows the car chosen earlier by activating the matching entry of carSelectList; the other
 * entries are left as they are, and an index beyond the list throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarSelect : MonoBehaviour
{
	public enum Cars{ShopingKart, KartWood, KartVamoosh, KartBolido, KartAngry, kartRoberto, kartNature, kartGold}
	public Cars currentCar;
	public List<GameObject> carSelectList = new List<GameObject>();

	void Start()
	{
		int indexCar = permanentVariables.GetInstance().chooseCar;
		Debug.Log (">>>>Carselect>>>>>" + permanentVariables.GetInstance ().chooseCar);
		carSelectList [indexCar].SetActive (true);
	}
}
