/// <summary>
/// Moves of a combo. Assets store these by number, so new moves must be appended.
/// </summary>
public enum ComboEnum
{
    NONE,
    CE_JUMP,
    CE_JUMP_BACKWARD,
    CE_UP,
    CE_DOWN,
    CE_LEFT,
    CE_RIGHT,
    CE_TURN_180,
    CE_TURN_360,
    CE_TURN_540,
    CE_TURN_720,
    CE_CAR_LAND_GOOD,
    CE_CAR_LAND_BAD
}
