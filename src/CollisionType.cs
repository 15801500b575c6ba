/// <summary>
/// What the car touched, by the tags the play scene gives its objects.
/// </summary>
public enum CollisionType
{
    CT_OBSTACLE,
    CT_RAMP,
    CT_END_RAMP,
    CT_ROPE,
    CT_POOL,
    CT_CHARACTER,
    CT_ALIENS
}
