/// <summary>
/// Answer that SPopups sends to its parent: exitPopup(0) is no, exitPopup(1) is yes.
/// </summary>
public enum AnswerPopup
{
    AP_NO,
    AP_YES
}
