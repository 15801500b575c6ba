using System;
using UnityEngine;

/// <summary>
/// Workshop prices and texts, loaded from ui/workshop. Each level table is read at level + 1, the
/// next level to buy, from -1 (nothing bought), and at the cap at the owned level, so it holds
/// cap + 1 entries.
/// </summary>
[CreateAssetMenu(fileName = "workshop", menuName = "RunFun/WorkshopData", order = 2)]
public class WorkshopData : ScriptableObject
{
    [Serializable]
    public struct LevelData
    {
        public Sprite GridBackground;
        public Sprite GridStart;
        [TrText]
        public string PanelDescription;
        public Sprite PanelPowerImage;
        public Sprite PanelTimerImage;
        public Sprite PanelStart;
        public int PanelBuyNuts;
    }

    [Serializable]
    public struct CharacterData
    {
        [TrText]
        public string Title;
        [TrText]
        public string PanelDescription;
        public Sprite PanelPowerImage;
        public int PanelBuyNuts;
    }

    [TrText]
    public string TurboTitle;
    [TrText]
    public string BulletTimeTitle;
    [TrText]
    public string StartTurboTitle;
    [TrText]
    public string MagnetTitle;

    public LevelData[] TurboLevels;
    public LevelData[] BulletTimeLevels;
    public LevelData[] StartTurboLevels;
    public LevelData[] MagnetLevels;

    public CharacterData EllyData;
    public CharacterData PatoData;
}
