// The Menu scene (SN_INTRO), built as the editor's scene would hold it: the "UI" root with
// UIVariables, UIAnimatorCtr and its animator; under UI/Canvas the quest rows, the
// options (sliders, language toggles), the links, the scene buttons, the notifications, the popup,
// the garage panel and, drawn on top, the message box.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Kit;

public static class MenuScene
{
    public static void Build()
    {
        var root = Obj("UI");
        var ui = root.AddComponent<UIVariables>();
        var ctr = root.AddComponent<UIAnimatorCtr>();
        var anim = root.AddComponent<Animator>();
        anim.AddState("PlayerClose", 0.5f);
        anim.AddState("Idle", 1, true);
        anim.AddState("PlayerOpen", 0.5f);
        // Each removal clip ends with the event that removes its slot.
        for (int i = 0; i < 3; i++)
        {
            anim.AddState("RemoveQuest" + i, 0.5f, false, "Idle");
            anim.AddEvent("RemoveQuest" + i, 0.5f, "removeQuestEnd", i);
        }
        var canvas = UI("Canvas", root, typeof(Canvas));

        var quests = UI("Quests", canvas);
        Tr(quests, "Title", "MenuQuests");
        var rows = new UIVariables.QuestUIData[3];
        for (int i = 0; i < 3; i++)
        {
            int slot = i;
            var row = UI("Quest" + i, quests);
            rows[i].icon = UI("Icon", row).AddComponent<Image>();
            rows[i].description = Label(row, "Description");
            rows[i].nuts = Label(row, "Nuts");
            rows[i].trash = Btn(row, "Trash", () => ui.AskRemoveQuest(slot));
        }
        Set(ui, "Quests", rows);
        ui._questData = Data<QuestData>("ui/quest");

        var options = UI("Options", canvas);
        Tr(options, "Title", "MenuOptions");
        Tr(options, "SfxLabel", "MenuSound");
        Set(ui, "OptionPopup.sfxVolumen", Slide(options, "SfxVolumen", ui.SetSFXVolumen));
        Tr(options, "MusicLabel", "MenuMusic");
        Set(ui, "OptionPopup.musicVolumen", Slide(options, "MusicVolumen", ui.SetMusicVolumen));
        var group = UI("Language", options).AddComponent<ToggleGroup>();
        Label(group.gameObject, "Title").gameObject.AddComponent<STranslation>().m_NameProperty = "MenuLanguage";
        Set(ui, "LanguagePopup", group);
        // Listener 1 switches the language. toggleLanguage swaps the two codes and each change of
        // the pair turns one toggle on and the other off, so only "es" carries it.
        Set(ui, "esButton", Language(ui, group, "es", "Español", ui.toggleLanguage));
        Set(ui, "enButton", Language(ui, group, "en", "English", () => ui.onLanguagePress((int)Languages.TID_ENGLISH)));

        var links = UI("Links", canvas);
        Tr(Btn(links, "Terms", ui.TermAndCondition).gameObject, "Text", "MenuTerms");
        Tr(Btn(links, "Privacy", ui.PrivacyPolicy).gameObject, "Text", "MenuPrivacy");
        Btn(links, "MoreApps", ui.MoerApps);
        Btn(links, "Facebook", ui.Facebook);
        Btn(links, "Twitter", ui.Twitter);
        Btn(links, "Web", ui.PocoyoWeb);

        var buttons = UI("Buttons", canvas);
        Tr(Btn(buttons, "Play", ctr.loadLoadingScene).gameObject, "Text", "MenuPlay");
        var workshop = Btn(buttons, "Workshop", ctr.loadWorkshopScene).gameObject;
        Tr(workshop, "Text", "MenuWorkshop");
        Tr(Btn(buttons, "Credits", ctr.loadCreditsScene).gameObject, "Text", "MenuCredits");
        var player = Btn(buttons, "Player", ctr.togglePlayer).gameObject;

        ui.notificationPanel = UI("NotificationPanel", canvas);
        Tr(ui.notificationPanel, "Text", "MenuUpgrade");
        ui.notificationIcon = UI("NotificationIcon", workshop, typeof(Image));
        ui.notificationPocoyo = UI("NotificationPocoyo", player, typeof(Image));
        ui.ChestNotification = UI("ChestNotification", canvas);
        Tr(ui.ChestNotification, "Text", "MenuChestReady");

        var popups = UI("Popup", canvas).AddComponent<SPopups>();
        popups.m_ImgFade = UI("Fade", popups.gameObject, typeof(Image));
        popups.m_Popup = UI("Window", popups.gameObject, typeof(Image));

        var garage = GaragePanel.Build(canvas);
        anim.AddActivation("PlayerOpen", garage, true).AddActivation("PlayerClose", garage, false);

        var box = UI("MessageBox", canvas).AddComponent<UIMessageBox>().gameObject;
        Label(box, "Title");
        Label(box, "Message");
        var boxButtons = UI("Buttons", box);
        Btn(boxButtons, "Ok", null, "Ok");
        Btn(boxButtons, "Cancel", null, "Cancel");

        Fill(root);
    }

    // A label that TrText fills with the translation of id.
    public static Text Tr(GameObject parent, string name, string id)
    {
        var text = Label(parent, name);
        var tr = text.gameObject.AddComponent<TrText>();
        tr.groupId = "UI";
        tr.stringId = id;
        return text;
    }

    static Slider Slide(GameObject parent, string name, UnityAction onChange)
    {
        var slider = UI(name, parent).AddComponent<Slider>();
        slider.onValueChanged.AddPersistentListener(v => onChange());
        return slider;
    }

    // A language toggle, off as the scene holds it; SetupLanguagePopup turns on the one named
    // after the language in use. Listener 0 tells which toggle was pressed.
    static GameObject Language(UIVariables ui, ToggleGroup group, string name, string label, UnityAction change)
    {
        var toggle = UI(name, group.gameObject, typeof(Image)).AddComponent<Toggle>();
        toggle.group = group;
        int code = name == "es" ? (int)Languages.TID_SPANISH : (int)Languages.TID_ENGLISH;
        toggle.onValueChanged.AddPersistentListener(on => ui.onLanguagePress(code));
        toggle.onValueChanged.AddPersistentListener(on => change());
        Label(toggle.gameObject, "Label", label);
        return toggle.gameObject;
    }
}
