/*
 * Marks a gate the player passes through: Init gives every child sprite renderer the same sprite,
 * and a Player-tagged collider entering the trigger reports arcID to SegwayControl.
 */
using UnityEngine;

public class Arc : MonoBehaviour {

    public int arcID;
    
    private bool arcPassed;
    

    public void Init(Sprite sprite)
    {
        foreach(SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.sprite = sprite;
        }
                
    }

    private void PlayerWentThroughArc()
    {
        // arcPassed latches on the first pass, so later entries do not report again.
        if(arcPassed == false)
        {
            arcPassed = true;
            SegwayControl.Instance.PlayerWentThroughArc(arcID);
        }
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.tag.Equals("Player"))
        {
            PlayerWentThroughArc();
        }
    }
}
