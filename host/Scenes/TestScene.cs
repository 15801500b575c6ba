// The Test scene, built as the editor's scene would hold it.
using UnityEngine;
using UnityEngine.UI;
using static Kit;

public static class TestScene
{
    public static void Build()
    {
    }
}
