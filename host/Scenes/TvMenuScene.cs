// The tvOS Menu scene, built as the editor's scene would hold it: tvOS_UIVariables and UIAnimatorCtr
// on the menu root (options, language, quests, notifications), the garage panel, the
// message box, and the event system whose focus the chanegoFocusTo... buttons move.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Kit;

/// <summary>
/// Builds the tvOS Menu scene in code. It creates an EventSystem and a Menu root under UI/Canvas
/// that carries an animator, tvOS_UIVariables and UIAnimatorCtr, then adds the play, workshop and
/// player buttons, the options and quests popups, the garage panel and a message box. Buttons,
/// sliders and toggles are wired with persistent listeners to methods on those two components.
/// Popup parts are written into tvOS_UIVariables by name through Set, which also receives the event
/// system and the Tap button. The animator's PlayerOpen and PlayerClose states switch the garage on
/// and off.
/// </summary>
public static class TvMenuScene
{
    public static void Build()
    {
        var events = Obj("EventSystem").AddComponent<EventSystem>();
        var canvas = UI("Canvas", UI("UI"), typeof(Canvas));
        var root = UI("Menu", canvas);
        var animator = root.AddComponent<Animator>();
        animator.AddState("PlayerClose", 0.5f);
        animator.AddState("PlayerOpen", 0.5f);
        // There are three RemoveQuest clips of 0.5 s each, and each one's end passes its slot
        // index: RemoveQuest2 ends with removeQuestEnd(2).
        for (int i = 0; i < 3; i++)
        {
            animator.AddState("RemoveQuest" + i, 0.5f);
            animator.AddEvent("RemoveQuest" + i, 0.5f, "removeQuestEnd", i);
        }
        var v = root.AddComponent<tvOS_UIVariables>();
        var ctr = root.AddComponent<UIAnimatorCtr>();

        var tap = Btn(root, "Tap", ctr.loadLoadingScene);
        MenuScene.Tr(tap.gameObject, "Text", "MenuPlay");
        var workshop = Btn(root, "Workshop", ctr.loadWorkshopScene);
        MenuScene.Tr(workshop.gameObject, "Text", "MenuWorkshop");
        var player = Btn(root, "Player", ctr.togglePlayer);
        // Both markers are named Notification but sit under different buttons, Workshop and
        // Player.
        v.notificationIcon = UI("Notification", workshop.gameObject, typeof(Image));
        v.notificationPocoyo = UI("Notification", player.gameObject, typeof(Image));
        Label(v.notificationPocoyo, "Text", "!");
        v.notificationPanel = UI("NotificationPanel", root, typeof(Image));
        MenuScene.Tr(v.notificationPanel, "Text", "MenuUpgrade");

        var options = UI("Options", root);
        Btn(root, "OptionsButton", v.chanegoFocusToOptions);
        MenuScene.Tr(options, "Title", "MenuOptions");
        var sfx = UI("Sfx", options).AddComponent<Slider>();
        // The slider value is discarded, because SetSFXVolumen and SetMusicVolumen are called
        // without an argument.
        sfx.onValueChanged.AddPersistentListener(_ => v.SetSFXVolumen());
        var music = UI("Music", options).AddComponent<Slider>();
        music.onValueChanged.AddPersistentListener(_ => v.SetMusicVolumen());
        Set(v, "OptionPopup", new tvOS_UIVariables._OptionPopup { sfxVolumen = sfx, musicVolumen = music });
        var group = UI("Language", options).AddComponent<ToggleGroup>();
        Set(v, "LanguagePopup", group);
        // Both toggles share one ToggleGroup, so switching one on switches the other off. Each
        // toggle plays the click sound. "en" passes its bool to toggleLanguage, while "es" calls
        // onLanguagePress with TID_SPANISH.
        foreach (string language in new[] { "es", "en" })
        {
            var toggle = UI(language, group.gameObject, typeof(Image)).AddComponent<Toggle>();
            toggle.group = group;
            toggle.onValueChanged.AddPersistentListener(_ => SSoundManager.GetInstance().playSoundFX(TypeSound.TS_CLICK));
            if (language == "en") toggle.onValueChanged.AddPersistentListener(v.toggleLanguage);
            else toggle.onValueChanged.AddPersistentListener(_ => v.onLanguagePress((int)Languages.TID_SPANISH));
        }
        Set(v, "exitOptionButton", Btn(options, "Exit", v.chanegoFocusToMain).gameObject);

        var quests = UI("Quests", root);
        Btn(root, "QuestsButton", v.chanegoFocusToQuest);
        MenuScene.Tr(quests, "Title", "MenuQuests");
        var rows = new tvOS_UIVariables.QuestUIData[3];
        for (int i = 0; i < 3; i++)
        {
            // The copy is required because the for loop's i is a single variable shared by every
            // lambda; without it, all three trash buttons would call AskRemoveQuest(3).
            int slot = i;
            var row = UI("Quest" + i, quests);
            rows[i] = new tvOS_UIVariables.QuestUIData
            {
                icon = UI("Icon", row).AddComponent<Image>(),
                description = Label(row, "Description"),
                nuts = Label(row, "Nuts"),
                trash = Btn(row, "Trash", () => v.AskRemoveQuest(slot)),
            };
        }
        Set(v, "Quests", rows);
        Set(v, "exitQuestButton", Btn(quests, "Exit", v.chanegoFocusToMain).gameObject);
        v._questData = Data<QuestData>("ui/quest");
        Set(v, "evenSystem", events);
        Set(v, "TapButton", tap.gameObject);

        var garage = GaragePanel.Build(canvas);
        // The garage object returned by GaragePanel.Build is activated on PlayerOpen and
        // deactivated on PlayerClose.
        animator.AddActivation("PlayerOpen", garage, true).AddActivation("PlayerClose", garage, false);

        var box = UI("MessageBox", canvas, typeof(Image));
        box.AddComponent<UIMessageBox>();
        Label(box, "Title");
        Label(box, "Message");
        var buttons = UI("Buttons", box);
        // Ok and Cancel get no click listener here, only their label text.
        Btn(buttons, "Ok", null, "Ok");
        Btn(buttons, "Cancel", null, "Cancel");
        Fill(root);
    }
}
