/// <summary>
/// Language codes kept in SGamePackageSaveNew.language; 0 or less means not chosen yet.
/// </summary>
public enum Languages
{
    TID_SPANISH = 1,
    TID_ENGLISH = 2
}
