/*
 * A serializable UnityEvent whose listeners receive a CollisionType and a TypePrefabCreate.
 */
using UnityEngine;
using UnityEngine.Events;
using System ;

[System.Serializable]
public class MyTrigger : UnityEvent<CollisionType, TypePrefabCreate>
{
}
