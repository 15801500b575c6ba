using UnityEngine;

/// <summary>
/// Menu root, beside UIVariables (or tvOS_UIVariables): the player panel, the removal of a quest,
/// and the buttons to the loading, workshop and credits scenes.
/// </summary>
public class UIAnimatorCtr : MonoBehaviour
{
    private Animator animator;
    private bool isPlayerOpen = false;

    // Awake rather than Start, since UIVariables.Start may call togglePlayer first.
    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Opens or closes the player panel. UIVariables shows the character badge only while it is
    /// closed; tvOS_UIVariables flips its own open state.
    /// </summary>
    public void togglePlayer()
    {
        isPlayerOpen = !isPlayerOpen;
        animator.Play(isPlayerOpen ? "PlayerOpen" : "PlayerClose");

        UIVariables variables = GetComponent<UIVariables>();
        if (variables)
        {
            variables.togglePocoyoNotification(isPlayerOpen);
        }

        tvOS_UIVariables tvVariables = GetComponent<tvOS_UIVariables>();
        if (tvVariables)
        {
            tvVariables.togglePocoyoNotification();
        }
    }

    public void removeQuest0()
    {
        animator.Play("RemoveQuest0");
    }

    public void removeQuest1()
    {
        animator.Play("RemoveQuest1");
    }

    public void removeQuest2()
    {
        animator.Play("RemoveQuest2");
    }

    /// <summary>
    /// Animation event at the end of each RemoveQuestN clip, with the slot as argument. The
    /// removal costs the coinsBuy of the quest's level, the price the message box named, and the
    /// menu's RemoveQuest puts the next quest of that level in.
    /// </summary>
    public void removeQuestEnd(int quest)
    {
        QuestData data = Resources.Load("ui/quest", typeof(QuestData)) as QuestData;
        int index = SGamePackageSaveNew.GetInstance().questProgress[quest].index;
        SGamePackageSaveNew.GetInstance().player_nuts -= data.rewards[data.quests[index].questLevel].coinsBuy;

        SendMessage("RemoveQuest", quest);
        SSaveLoad.save();
    }

    public void loadLoadingScene()
    {
        loadScene(SceneNames.SN_LOADING);
    }

    public void loadWorkshopScene()
    {
        loadScene(SceneNames.SN_WORKSHOP);
    }

    public void loadCreditsScene()
    {
        loadScene(SceneNames.SN_CREDITS);
    }

    private void loadScene(SceneNames scene)
    {
        SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK);
        // The sliders change the save's volumes without writing it, so it is written here.
        SSaveLoad.save();
        SScenesManager.GetInstance().PushScene(scene);
    }
}
