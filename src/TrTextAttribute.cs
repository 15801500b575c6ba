/*
 * Marker attribute with no members; TutorialData tags its step text fields with it.
 */
using UnityEngine;


public class TrTextAttribute : PropertyAttribute
{

}
