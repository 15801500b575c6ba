using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Deals the cards of an opened chest one at a time: enabling it shows the first of cardsData,
/// each tap raises onCardTapped with that card's index and shows the next, and the last tap hides
/// the cards again.
/// </summary>
public class CardManager : MonoBehaviour
{
    /// <summary>
    /// itemIndex is the car whose pieces the card gives, or -1 for a nut card; ToNuts marks a part
    /// already complete, paid in nuts instead.
    /// </summary>
    public struct cardData
    {
        public Sprite Face;
        public int pieces;
        public int itemIndex;
        public bool ToNuts;
    }

    public List<cardData> cardsData = new List<cardData>();
    public Sprite NutSprite;

    public Image cardFace;
    public Text cardPieces;

    public event Action<int> onCardTapped;

    private int currentCard;

    void OnEnable()
    {
        currentCard = 0;
        showCard();
    }

    private void showCard()
    {
        cardFace.sprite = cardsData[currentCard].Face;
        cardPieces.text = "x" + cardsData[currentCard].pieces.ToString();
    }

    public void tapCard()
    {
        int tapped = currentCard;
        currentCard++;
        onCardTapped(tapped);

        if (currentCard < cardsData.Count)
        {
            showCard();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
