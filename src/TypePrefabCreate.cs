/// <summary>
/// Kinds of object the terrain spawns through PrefabPool (pref_Nut, pref_rope, pref_Mud...).
/// </summary>
public enum TypePrefabCreate
{
    TPC_NUT,
    TPC_ROPE,
    TPC_MUD,
    TPC_RAMP,
    TPC_OBSTACLE,
    TPC_CHARACTER
}
