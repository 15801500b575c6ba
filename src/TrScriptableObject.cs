/*
 * Abstract base for assets that give a translation-group prefix and run a TrUpdate pass over their
 * own texts.
 */
using UnityEngine;

public abstract class TrScriptableObject : ScriptableObject
{
    public abstract string TrPrefix();
    public abstract void TrUpdate();
}
