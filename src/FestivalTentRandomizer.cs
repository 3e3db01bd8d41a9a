/*
 * Randomizes a tent: it picks a random sprite from tents, removes random flags until at most one
 * remains, and activates whatever is left, so an empty flag list activates nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class FestivalTentRandomizer : MonoBehaviour
{
    public List<GameObject> penants;
    public List<GameObject> flags;
    public List<GameObject> props;
    public List<Sprite> tents;
    
    private void Awake()
    {
        GetComponent<SpriteRenderer>().sprite = tents[ Random.Range( 0, tents.Count ) ];

        while (flags.Count > 1) {
            flags.RemoveAt( Random.Range( 0, flags.Count ) );
        }

        foreach (GameObject g in flags) {
            g.SetActive( true );
        }
    }
}
