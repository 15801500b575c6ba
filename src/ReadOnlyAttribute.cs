using UnityEngine;

/// <summary>
/// Marks a field shown but not editable in the inspector, such as TrText's ids.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{

}
