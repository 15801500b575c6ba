using UnityEngine;
using UnityEngine.UI;
using System.Collections;



public class comboTextBehaviour : MonoBehaviour {

	public Text mainText;				// poner el Texto en el Text del padre
	public Text scoreText;				// componente de Texto para los puntos a sumar
	public float timeToHide = 2;		// tiempo que está el texto en pantalla

	private Vector3 posInitial;			//posicion inicial
	private Vector3 posFinal;			// posicion final
	private Vector3 posFinalWithScore;	// posicion final

	// Colocar el padre en la posición inicial
	public void initialize(Vector2 size){

		float wTagCombo = mainText.GetComponent<RectTransform>().rect.width; 
		float wScoreCombo = scoreText.GetComponent<RectTransform>().rect.width;

		// Starts at the right edge, an eighth of the height up; a size of 800x600 gives (800, 75).
		transform.localPosition = posInitial = new Vector3(size.x, size.y/8);		// posicion incial
		posFinal = new Vector3(size.x - wTagCombo * 0.5f, size.y/8);						//posicion final
		// This sits further left than posFinal so both the tag and the score fit. With a tag width
		// of 200 and a score width of 100, x is size.x - 190.
		posFinalWithScore = new Vector3(size.x - wTagCombo * 0.6f - wScoreCombo*0.7f, size.y/8);						//posicion final
		scoreText.gameObject.SetActive(false);
	}

	// meter en posicion inicial
	public void positionInitial(){
		// Setting full colours also brings back the alpha that updateFade lowered to zero, so the
		// texts show again when reused.
		mainText.color = new Color32(55,146,203,255);
		mainText.GetComponent<Outline>().effectColor = Color.white;
		scoreText.color = new Color32(55,146,203,255);
		scoreText.GetComponentInChildren<Image>().color = Color.white;
		scoreText.gameObject.SetActive(false);
		transform.localPosition = posInitial;
	}

	// meter la valor del text para el principio del combo
	public void setTagCombo(string tag){
		mainText.text = tag;
	}

	// meter el texto para el final del combo
	public void setFinalTextCombo(string final, string score){
		mainText.text = final;
		scoreText.gameObject.SetActive(true);
		scoreText.text = score;
		transform.localPosition = posFinalWithScore;
	}

	// Mover al sitio del texto final para que quede de estatico
	public void showText(){
		STweenManager.GetInstance ().iTweenMoveTo(gameObject,posFinal,0.5f,0,STweenManager.EaseType.ET_SPRING);
	}

	// animacion escala y de bote para el principio del combo (secundario)
	public void scaleUpTexts(){
		// scaleDownTexts is passed in as the follow-up step, which takes the scale back to 1 as
		// the second half of the bounce.
		STweenManager.GetInstance ().iTweenScaleTo(gameObject,new Vector3(1.1f,1.1f), 0.2f, 0,gameObject,"scaleDownTexts");
	}

	// animacion escala y de bote para el principio del combo (principal)
	public void scaleDownTexts(){
		STweenManager.GetInstance ().iTweenScaleTo(gameObject,new Vector3(1f,1f), 0.2f);
	}

	// hacer subir los textos para ponerse en pocisón en pantalla
	public void moveNextPosition(){
		// Each call moves 75 units up from the current position, so repeated calls add up.
		Vector3 nextPosition = new Vector3(transform.localPosition.x, transform.localPosition.y+75);
		STweenManager.GetInstance ().iTweenMoveTo(gameObject,nextPosition,0.5f,0,STweenManager.EaseType.ET_LINEAR);
	}

	// Poner los colores correspondientes para buenas o malas
	public void setColor(bool isGood){
		if(isGood){
			mainText.color = new Color32(65,116,42,255);
			scoreText.color = new Color32(255,192,0,255);
		}else{
			mainText.color = new Color32(210,2,26,255);
		}
	}

	// hacer desaparecer el texto
	public void hideTexts(bool isGood){

		float wind = 250;
		float time = timeToHide;

		if(!isGood){
			// Bad combos drop 100 units instead of rising 250, and wait half as long; with
			// timeToHide 2 they start after 1 second.
			wind = -100;
			time = time*0.5f;
		}

		Vector3 nextPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + wind);	//posicion hacia arriba
		STweenManager.GetInstance ().iTweenMoveTo(gameObject,nextPosition,0.5f,time,STweenManager.EaseType.ET_LINEAR);	// llamar modulo para mover

		// The fade uses the same delay as the move, so both start together; the fade takes 0.2 s
		// and the move 0.5 s.
		iTween.ValueTo(gameObject, getHtMake("updateFade",time));		// llamar fade out
	}

	// Crear tabla con los valores para le fade out del texto
	private Hashtable getHtMake(string updateMethod, float delay){
		Hashtable ht = new Hashtable();
		ht.Clear();
		ht.Add("from",1f);
		ht.Add("to", 0f);
		ht.Add("time", 0.2f);
		ht.Add("delay", delay);
		ht.Add("easetype", "linear");
		// iTween calls updateFade by name on this object with each value from 1 down to 0.
		ht.Add("onupdate", updateMethod);
		return ht;
	}

	// updae de la animacion fadeOut de los textos
	private void updateFade(float value){

		// actualizar cada imagen
		foreach(Image i in GetComponentsInChildren<Image>()){
			Color c = i.color;
			c.a = value;
			i.color = c;
		}

		// actualizar cada texto
		foreach(Text t in GetComponentsInChildren<Text>()){
			Color c = t.color;
			c.a = value;
			t.color = c;
		}

		// actualizar cada outline
		foreach(Outline o in GetComponentsInChildren<Outline>()){
			Color c = o.effectColor;
			c.a = value;
			o.effectColor = c;
		}
	}
}
