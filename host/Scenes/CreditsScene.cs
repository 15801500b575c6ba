// The Credits scene (SN_CREDITS), built as the editor's scene would hold it: UICreditsAnimatorCtr
// with the animator that plays the "logo_credit" clip, the title and the back button.
using UnityEngine;
using static Kit;

public static class CreditsScene
{
    public static void Build()
    {
        var root = Obj("UI");
        root.AddComponent<Animator>().AddState("logo_credit", 3);
        var ctr = root.AddComponent<UICreditsAnimatorCtr>();
        var canvas = UI("Canvas", root, typeof(Canvas));
        MenuScene.Tr(canvas, "Title", "MenuCredits");
        MenuScene.Tr(Btn(canvas, "Back", ctr.loadMainMenuScene).gameObject, "Text", "MenuBack");
    }
}
