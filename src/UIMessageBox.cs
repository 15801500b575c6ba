/*
 * Runs a reusable popup with a title, a message and up to two buttons. Start caches child
 * references found by path and hides the popup, and each show method uses those cached references.
 * The show methods activate the popup, set its texts and toggle the button pair. They replace the
 * listeners added at run time on the buttons they show, then add the caller's action followed by
 * ClosePopup, so the action runs before the popup hides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIMessageBox : MonoBehaviour
{
    Text title;
    Text message;

    GameObject YesButton;
    Text YesButtonText;

    GameObject NoButton;
    Text NoButtonText;

    GameObject parent;
    // Use this for initialization
    void Start()
    {
        // The popup object is this component's own GameObject, so hiding it also hides the
        // component.
        this.parent = gameObject;
        title = transform.Find("Title").GetComponent<Text>();
        message = transform.Find("Message").GetComponent<Text>();

        YesButton = transform.Find("Buttons/Ok").gameObject;
        YesButtonText = transform.Find("Buttons/Ok/Text").GetComponent<Text>();

        NoButton = transform.Find("Buttons/Cancel").gameObject;
        NoButtonText = transform.Find("Buttons/Cancel/Text").GetComponent<Text>();

        // Hidden right after caching; references from Start stay valid while the popup is
        // inactive.
        parent.SetActive(false);
    }

    void ClosePopup()
    {
        parent.SetActive(false);
    }

    public void showYesNo(string title, string message, UnityAction yesAction, UnityAction noAction, string okText = "Ok", string cancelText = "Cancel")
    {
        parent.SetActive(true);
        this.title.text = title;
        this.message.text = message;

        YesButton.SetActive(true);
        NoButton.SetActive(true);

        // RemoveAllListeners clears only listeners added at run time, so earlier show calls do not
        // stack, while ones set in the Inspector stay.
        YesButton.GetComponent<Button>().onClick.RemoveAllListeners();
        NoButton.GetComponent<Button>().onClick.RemoveAllListeners();

        YesButton.GetComponent<Button>().onClick.AddListener(yesAction);
        NoButton.GetComponent<Button>().onClick.AddListener(noAction);

        // Added after the caller's action, so the action runs first and then the popup closes.
        YesButton.GetComponent<Button>().onClick.AddListener(ClosePopup);
        NoButton.GetComponent<Button>().onClick.AddListener(ClosePopup);
    }

    public void showYes(string title, string message, UnityAction yesAction, string okText = "Ok")
    {
        parent.SetActive(true);
        this.title.text = title;
        this.message.text = message;

        YesButton.SetActive(true);
        NoButton.SetActive(false);

        YesButton.GetComponent<Button>().onClick.RemoveAllListeners();

        YesButton.GetComponent<Button>().onClick.AddListener(yesAction);

        YesButton.GetComponent<Button>().onClick.AddListener(ClosePopup);
    }

    public void showNo(string title, string message, UnityAction noAction, string cancelText = "Cancel")
    {
        parent.SetActive(true);
        this.title.text = title;
        this.message.text = message;

        // The Yes button is only hidden and its old listeners stay attached, which is harmless
        // while it cannot be clicked.
        YesButton.SetActive(false);
        NoButton.SetActive(true);

        NoButton.GetComponent<Button>().onClick.RemoveAllListeners();

        NoButton.GetComponent<Button>().onClick.AddListener(noAction);

        NoButton.GetComponent<Button>().onClick.AddListener(ClosePopup);
    }
}
