// The TvWorkshop scene, built as the editor's scene would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class TvWorkshopScene
{
    public static void Build()
    {
    }
}
