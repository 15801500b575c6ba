using UnityEngine;

/// <summary>
/// A car of the garage carousel. UIGarage fills the unlock data from the chest items and sorts
/// the cars by order; the skills are the star counts shown in the info box.
/// </summary>
public class UICarSelected : MonoBehaviour
{
    /// <summary>
    /// The saved car index: -1 for the starting car, otherwise its chest item.
    /// </summary>
    public int index = -1;
    public int order;

    public string nameIndex;
    public int amountToUnlock;
    public int actualAmount;
    public bool bought;

    [Header("Skills")]
    public int speed;
    public int jump;
    public int nuts;
    public int tricks;
    public int acceleration;
    public int speedRotation;
    public int speedOutMud;
}
