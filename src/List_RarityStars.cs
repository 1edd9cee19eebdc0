/*
 * Turns a rarity value into a row of visible stars by activating some RarityTransforms and
 * deactivating the rest. The stars either fill from the left or follow a fixed centred pattern.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class List_RarityStars : MonoBehaviour
{
    public Transform[] RarityTransforms;

    public void SetRarityStars(int rarity)
    {
        // Star i is shown when rarity is at least i + 1, so rarity 3 shows indices 0 to 2, and a
        // rarity of 0 or less hides every star.
        for (int i = 0; i < RarityTransforms.Length; i++)
        {
            if (rarity >= i + 1)
            {
                RarityTransforms[i].gameObject.SetActive(true);
            }
            else
            {
                RarityTransforms[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetRarityStarsCenterd(int rarity)
    {
        // Everything is hidden first so that only the pattern below remains; a rarity outside 1 to
        // 6 leaves all stars hidden.
        for (int i = 0; i < RarityTransforms.Length; i++)
        {
            RarityTransforms[i].gameObject.SetActive(false);
        }

        // The patterns grow outward from index 2: rarity 1 uses index 2, 2 adds 3, 3 adds 1, 4
        // adds 0, and 5 and 6 add 4 and then 5. Rarity 6 therefore needs at least six transforms.
        if (rarity == 1 )
        {
            RarityTransforms[2].gameObject.SetActive(true);
        }
        if (rarity == 2)
        {
            RarityTransforms[2].gameObject.SetActive(true);
            RarityTransforms[3].gameObject.SetActive(true);
        }
        if (rarity == 3)
        {
            RarityTransforms[1].gameObject.SetActive(true);
            RarityTransforms[2].gameObject.SetActive(true);
            RarityTransforms[3].gameObject.SetActive(true);
        }
        if (rarity == 4)
        {
            RarityTransforms[0].gameObject.SetActive(true);
            RarityTransforms[1].gameObject.SetActive(true);
            RarityTransforms[2].gameObject.SetActive(true);
            RarityTransforms[3].gameObject.SetActive(true);
        }
        if (rarity == 5)
        {
            RarityTransforms[0].gameObject.SetActive(true);
            RarityTransforms[1].gameObject.SetActive(true);
            RarityTransforms[2].gameObject.SetActive(true);
            RarityTransforms[3].gameObject.SetActive(true);
            RarityTransforms[4].gameObject.SetActive(true);
        }
        if (rarity == 6)
        {
            RarityTransforms[0].gameObject.SetActive(true);
            RarityTransforms[1].gameObject.SetActive(true);
            RarityTransforms[2].gameObject.SetActive(true);
            RarityTransforms[3].gameObject.SetActive(true);
            RarityTransforms[4].gameObject.SetActive(true);
            RarityTransforms[5].gameObject.SetActive(true);
        }
    }
}
