// The Menu scene, built as the editor's scene would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class MenuScene
{
    public static void Build()
    {
    }
}
