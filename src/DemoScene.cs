/*
 * Runs the start and end of a run in the game scene. Start restores the distance and nut count
 * kept in permanentVariables into the UI and the nut manager. gameOver stores the run's results,
 * saves and marks a new distance record on the terrain, and logs analytics events. It also
 * schedules changeAnimationGameOver after 1.5 seconds and changeScene after 6. Those two swap the
 * car for a game-over animation and then open the nut reward popup.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;


public class DemoScene : MonoBehaviour
{
    [System.Serializable]
    public struct TypeMetersLevel
    {
        public int level;
        public int meters;
    }

    
    public GameObject car;
    public GameObject gameOverAnimation;
    public GameObject gameOverPato;
    public GameObject gameOverElly;

    public UIGameVariables uiManager;
    public recollectNuts nutsManager;
    public MovementCamera cameraMain;
    public ParticleSystem nutParticles;
    public GameObject NewRecordSignal;
    public GameObject NewRecordText;
    public GameObject ScreenKey;

    public ManagerLevelMeters levelMeters;
    [Header("Clase Nivel Metros")]
    [Space(5)]
    public List<GameObject> carSelectList = new List<GameObject>();
 

    void Start()
    {  
        Application.targetFrameRate = 60;
        NewRecordSignal.SetActive(false);
        ScreenKey.SetActive(false);
        SAdsManager.GetInstance().LoadBanner(AdsPosition.Top);
        uiManager.Meters = permanentVariables.GetInstance().distance;
        uiManager.Nuts = permanentVariables.GetInstance().nuts;
        nutsManager.setInitCoins(permanentVariables.GetInstance().nuts);
    }
	
    public void gameOver()
    {
        SAdsManager.GetInstance().HideBanner();
        SAdsManager.GetInstance().LoadVideoReward();

        uiManager.gameObject.GetComponent<UIGameAnimatorCtr>().hidePauseButton();

        SSoundManager.GetInstance().playMenu();
        SSoundManager.GetInstance().stopTension();

        // Stored before the analytics below, which read the distance back from permanentVariables.
        permanentVariables.GetInstance().nuts = nutsManager.getCoins();
        permanentVariables.GetInstance().distance = uiManager.Meters;

        // The cast applies to x before the division, so integer division drops the remainder: x
        // 1234.7 gives 1234/50 = 24, plus 30 coins gives 54.
        uiManager.Total = (int)car.transform.position.x/50 + nutsManager.getCoins();
        
        int record = SGamePackageSaveNew.GetInstance().record_distance;

        int runDistance = permanentVariables.GetInstance().distance;

        if (runDistance > record)
        {
            SGamePackageSaveNew.GetInstance().record_distance = runDistance;
            SSaveLoad.save();
            // A bitmask with only the terrain layer's bit set, so the ray ignores every other
            // layer.
            int floorMask = 1 << LayerMask.NameToLayer("terrain");

            RaycastHit hit = new RaycastHit();
            // Starts the ray at a fixed height above the car's x position so that it hits the
            // ground below.
            NewRecordSignal.transform.position = new Vector3(car.transform.position.x, 1000, NewRecordSignal.transform.position.z);
            
            if (Physics.Raycast(NewRecordSignal.transform.position, Vector3.down, out hit ,Mathf.Infinity, floorMask))
            {
                NewRecordSignal.transform.position = new Vector3(NewRecordSignal.transform.position.x, hit.point.y, NewRecordSignal.transform.position.z);
                Vector3 actualEuler = car.transform.rotation.eulerAngles;
                Quaternion newQuat = NewRecordSignal.transform.rotation;

                // A yaw of 0-90 or 270-360 rolls the sign by minus the car's pitch and any other
                // yaw by the pitch; changeAnimationGameOver uses the same rule.
                int yaw = (int)Mathf.Abs(car.transform.localEulerAngles.y);
                if ((yaw >= 0 && yaw <= 90) || (yaw >= 270 && yaw <= 360))
                {
                    newQuat.eulerAngles = new Vector3(0.0f, 0.0f, -actualEuler.x);
                }
                else
                {
                    newQuat.eulerAngles = new Vector3(0.0f, 0.0f, actualEuler.x);
                }

                NewRecordSignal.transform.rotation = newQuat;
                // The sign appears only when the ray hits terrain, but the record is saved either
                // way.
                NewRecordSignal.SetActive(true);
                NewRecordText.GetComponent<UIRecordPanel>().openRecordPanel();

            }
        }
        
        // Both methods are called by name, so renaming them stops these calls without any compile
        // error.
        Invoke("changeAnimationGameOver", 1.5f);
        Invoke("changeScene", 6.0f);


        // Indexed by chooseCar, so it needs one event name for each car; eight are listed.
        string[] carScores ={"Run_With_ShoppingCart" , "Run_With_Logmobile", "Run_With_Vamoosh", "Run_With_RaceCart", "Run_With_Buggy", "Run_With_Roberto", "Run_With_LeaCart", "Run_With_GoldenCart"}; 
        int typeCar = permanentVariables.GetInstance().chooseCar;

        int runScore = 0;
        int keysCount = SGamePackageSaveNew.GetInstance().keys;
        int nutsCount = SGamePackageSaveNew.GetInstance().player_nuts;
        if(permanentVariables.GetInstance().distance > 1000)
        {
            // Rounds down to thousands only above 1000: 2750 gives 2000, and 1000 or less stays 0.
            runScore = permanentVariables.GetInstance().distance/1000 * 1000; 
        }

        if(nutsCount >= 1000)
        {
            // E.g. 3456 gives 3000, while any count under 1000 is reported as 0.
            nutsCount = nutsCount/1000 * 1000;
        }
        else
        {
            nutsCount = 0;
        }

        FirebaseAnalytics.LogEvent(carScores[typeCar]);
        // The event names embed the values, e.g. Run_2000m, Has_3_Keys, Has_3000_Nuts.
        FirebaseAnalytics.LogEvent("Run_" + runScore + "m");
        FirebaseAnalytics.LogEvent("Has_" + keysCount + "_Keys");
        FirebaseAnalytics.LogEvent("Has_" + nutsCount + "_Nuts");
    }

    /// <summary>
    /// Replaces the car with the game-over animation at its place, tilted by the same facing rule
    /// as the record sign and showing the characters still in the car. It then hides the car and
    /// points the camera at the animation.
    /// </summary>
    public void changeAnimationGameOver()
    {
        carSelectList[permanentVariables.GetInstance().chooseCar].SetActive(true);
        gameOverAnimation.SetActive(true);

        Vector3 actualEuler = car.transform.rotation.eulerAngles;
        Quaternion newQuat = gameOverAnimation.transform.rotation;

        int yaw = (int)Mathf.Abs(car.transform.localEulerAngles.y);

        if ((yaw >= 0 && yaw <= 90) || (yaw >= 270 && yaw <= 360))
            newQuat.eulerAngles = new Vector3(0.0f, 0.0f, -actualEuler.x);
        else
            newQuat.eulerAngles = new Vector3(0.0f, 0.0f, actualEuler.x);

        MovementCar movementCarScript = car.GetComponent<MovementCar>();
        AnimatorCharacteres animatorScript = car.GetComponent<AnimatorCharacteres>();


        // The four checks are independent, and a value outside these four leaves both characters
        // as they were.
        if (animatorScript.characteresInCar() == playerRunning.PR_BOTH)
        {
            gameOverElly.SetActive(true);
            gameOverPato.SetActive(true);
        }

        if (animatorScript.characteresInCar() == playerRunning.PR_PATO )
        {
            gameOverElly.SetActive(false);
            gameOverPato.SetActive(true);
        }

        if (animatorScript.characteresInCar() == playerRunning.PR_ELLY )
        {
            gameOverElly.SetActive(true);
            gameOverPato.SetActive(false);
        }

        if (animatorScript.characteresInCar() == playerRunning.PR_NONE )
        {
            gameOverElly.SetActive(false);
            gameOverPato.SetActive(false);
        }

        gameOverAnimation.transform.rotation = newQuat;

        // The height comes from getHitCar instead of the car's own y.
        gameOverAnimation.transform.position = new Vector3(car.transform.position.x, movementCarScript.getHitCar().y, car.transform.position.z);

        // Runs after the car's transform and components have been read; the car's parent object is
        // hidden, not destroyed.
        car.transform.parent.gameObject.SetActive(false);
        cameraMain.changeTarget(gameOverAnimation);
        
    }

    void fadeOut()
    {
        STweenManager.GetInstance().iTweenFadeTo(gameObject, 0f, 1f, 2.0f, gameObject, "changeScene", null);
    }

    /// <summary>
    /// Opens the nut reward popup instead of loading a scene, and is skipped when uiManager's
    /// GameObject is missing or destroyed, since a destroyed Unity object tests false.
    /// </summary>
    public void changeScene()
    {

        GameObject UiVariablesObj = uiManager.gameObject;
        if(UiVariablesObj)
        {
            UIGameAnimatorCtr uiGameAnim = UiVariablesObj.GetComponent<UIGameAnimatorCtr>();

            uiManager.SetupRewardPopup();
            uiGameAnim.openNutReward();
        }

    }

    ///Metodo para poder controlar el nivel de dificultad (La velocidad sobretodo) en base a la distancia recorrida
    public int levelDifficulty()
    {
        return levelMeters.levelDifficulty();
    }
}
