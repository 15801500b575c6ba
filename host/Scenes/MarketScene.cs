// The Market scene, built as the editor's scene would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class MarketScene
{
    public static void Build()
    {
    }
}
