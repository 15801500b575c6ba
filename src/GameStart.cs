using UnityEngine;

/// <summary>
/// The first scene's component: loads the save, makes sure the store is set up and opens the menu.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        SSaveLoad.load();
        Purchaser.GetInstance();
        SScenesManager.GetInstance().PushScene(SceneNames.SN_INTRO);
    }
}
