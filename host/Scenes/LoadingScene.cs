// The loading scene: UILoading with its texts; a tap on the screen calls changeScene.
using UnityEngine;
using static Kit;

public static class LoadingScene
{
    public static void Build()
    {
        var ui = UI("UI");
        var canvas = UI("Canvas", ui);
        var loading = ui.AddComponent<UILoading>();
        loading.LoadingText = Label(canvas, "LoadingText", "Loading...");
        loading.tipText = Label(canvas, "Tip");
        Btn(canvas, "Screen", loading.changeScene);
    }
}
