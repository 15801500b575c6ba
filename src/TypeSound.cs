/// <summary>
/// Sound effects played by SSoundManager.playSoundFX; each name is also the clip's name under
/// Resources/sounds.
/// </summary>
public enum TypeSound
{
    TS_CLICK,
    TS_BUY_NUTS,
    TS_NEXT_CART,
    SFX_COMPRA,
    TS_ACHIEVEMENTS,
    TS_OPEN_BUTTON,
    TS_CHEST_READY,
    TS_CHEST_OPENNING,
    TS_KEY_FOUND,
    TS_JUMPCAR,
    TS_BADJUMP_POSITION,
    TS_BACKFLOOR,
    TS_GRIND,
    TS_GRIND_JUMP,
    TS_POOL,
    TS_CRASH_1,
    TS_CRASH_2,
    TS_CRASH_3,
    TS_CRASH_4,
    TS_CRASH_5,
    TS_START_BULLETTIME,
    TS_STOP_BULLETTIME,
    TS_LAUGHTER,
    TS_SFX_ALIENS_1,
    TS_SFX_ALIENS_2,
    TS_SFX_ALIENS_3,
    TS_SFX_ALIENS_4,
    TS_SFX_ALIENS_5,
    TS_ANGRY_HOLA,
    TS_ANGRY_BOMBA,
    TS_ANGRY_QUEJA,
    TS_ANGRY_RISA1,
    TS_ANGRY_RISA2,
    TS_ANGRY_YUJU
}
