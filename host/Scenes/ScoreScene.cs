// The Score scene, built as the editor's scene would hold it: UIScore on the panel with its animator
// (the intro's end checks the quests; each ScoreRemoveQuestN clip pays, replaces and checks again).
using UnityEngine;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the Score scene's object tree in code: a canvas and a panel holding UIScore and its quest
/// data, the resume popup's four labels, three quest slots, a notification object, three navigation
/// buttons, and an animator whose clip events call UIScore methods by name. The labels and slots
/// are assigned with Set and dotted string paths such as ResumePopup.Run. Fill runs on the canvas
/// once the whole tree exists.
/// </summary>
public static class ScoreScene
{
    public static void Build()
    {
        var canvas = UI("Canvas", null, typeof(Canvas));
        var panel = UI("ScorePanel", canvas);
        var score = panel.AddComponent<UIScore>();
        score._questData = Data<QuestData>("ui/quest");

        var resume = UI("ResumePopup", panel);
        foreach (var field in new[] { "Run", "Distancia", "Tuercas", "Total" })
            Set(score, "ResumePopup." + field, Label(resume, field));

        // There are three slots, one for each ScoreRemoveQuest clip below, and each element's
        // fields are written through the array index.
        var quests = new UIScore.ScoreQuest[3];
        for (int i = 0; i < 3; i++)
        {
            var slot = UI("Quest" + i, panel);
            quests[i].QuestIcon = UI("Icon", slot).AddComponent<Image>();
            quests[i].Description = Label(slot, "Description");
            quests[i].Reward = Label(slot, "Reward");
        }
        Set(score, "ResumeQuest", quests);
        Set(score, "notification", UI("Notification", panel));

        score.buttons = new[]
        {
            Btn(panel, "MenuButton", score.GotoMainMenu),
            Btn(panel, "PlayButton", score.GotoLoading),
            Btn(panel, "WorkshopButton", score.GotoWorkshop),
        };

        var animator = panel.AddComponent<Animator>();
        animator.AddState("ScoreIntro", 2f, next: "ScoreIdle");
        // The event fires at 2 s, the intro's full length, and passes 2 to CheckQuests, just as
        // each remove clip does when it ends.
        animator.AddEvent("ScoreIntro", 2f, "CheckQuests", 2);
        animator.AddState("ScoreIdle", 1f, loop: true);
        // Clip i is 1.5 s long and returns to ScoreIdle; for i = 1, ScoreRemoveQuest1 calls
        // RewardQuest1 at 0.5 s, RemoveQuest with 1 at 1 s and CheckQuests with 2 at 1.5 s.
        for (int i = 0; i < 3; i++)
        {
            string clip = "ScoreRemoveQuest" + i;
            animator.AddState(clip, 1.5f, next: "ScoreIdle");
            animator.AddEvent(clip, 0.5f, "RewardQuest" + i)
                    .AddEvent(clip, 1f, "RemoveQuest", i)
                    .AddEvent(clip, 1.5f, "CheckQuests", 2);
        }
        Fill(canvas);
    }
}
