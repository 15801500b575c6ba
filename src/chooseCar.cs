/*
 * Saves the number shown in textChoose as the chosen car in the permanentVariables singleton;
 * int.Parse throws if the text is not an integer.
 */
using UnityEngine;
using UnityEngine.UI;


public class chooseCar : MonoBehaviour {

	public Text textChoose;


	public void setCar(){

		permanentVariables.GetInstance().chooseCar = int.Parse( textChoose.text );

		Debug.Log(permanentVariables.GetInstance().chooseCar);

	}
}
