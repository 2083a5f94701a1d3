using UnityEngine;
using System.Collections.Generic;

public class FlipCard : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> cardSet1;
    [SerializeField]
    private List<GameObject> cardSet2;

    // Use this for initialization
    void Start()
    {

        // Captured before the loop because Add grows the list; reading Count in the condition
        // would never end.
        int cardCount = cardSet1.Count;// cardset1 is already filled in the inspector and is the source of all cards

        for (int i = 0; i < cardCount; i++)
        {
            cardSet1.Add(cardSet1[i]); //makes a copy for each card
        }

        //shuffling
        cardCount = cardSet1.Count;
        for (int i = 0; i < cardCount; i++)
        {
            // The int upper bound is exclusive, so only remaining cards are picked; cardSet1 ends
            // empty.
            int pickedIndex = Random.Range(0, cardSet1.Count); //get a random value from the first card set
            cardSet2.Add(cardSet1[pickedIndex]); //adding the picked card to the second set 
            cardSet1.RemoveAt(pickedIndex); //remove the card from set 1 so it can only be picked once
        }

        SpawnCards();

    }



    private void SpawnCards()
    {
        int xRow = 4; //how many cards per row
        // Rounded up, e.g. 10 cards gives 3 rows.
        int yColumn = cardSet2.Count / xRow;

        if (cardSet2.Count % xRow > 0)
        {
            yColumn++;
        }

        float pos = 2f;

        for (int i = 0; i < cardSet2.Count; i++)
        {
            if (i < xRow)
            {
                // Column x steps by 3: -4, -1, 2, 5. Each instance replaces its prefab entry.
                cardSet2[i] = Instantiate(cardSet2[i], new Vector3(
                    (i % xRow) + ((i % xRow) * pos) - (xRow / 2f) + pos - 4, 3, (i / xRow) + ((i / xRow) * pos) - (yColumn / 2f) + pos),
                    cardSet2[i].transform.rotation) as GameObject;

            }
            else
            {

                cardSet2[i] = Instantiate(cardSet2[i], new Vector3(
                    (i % xRow) + ((i % xRow) * pos) - (xRow / 2f) + pos - 4, -1, (i / xRow) + ((i / xRow) * pos) - (yColumn / 2f) + pos),
                    cardSet2[i].transform.rotation) as GameObject;

            }
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
