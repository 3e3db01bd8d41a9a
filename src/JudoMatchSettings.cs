/*
 * Supplies challenge groups to JudoControl from six inspector lists: a regular list and an
 * animation list for each of three difficulties, which ResetOrder can shuffle.
 * GetNextChallengeGroup picks the lists by difficulty and takes either the requested animation
 * group or a random regular one. It then shows each challenge in that group with random flip and
 * mirror flags. A debug switch can force one fixed group instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class JudoMatchSettings : MonoBehaviour {

    public bool randomizeOrder;

    public List<ChallengeGroup> easyChallenges;
    public List<ChallengeGroup> easyAnimationChallenges;

    public List<ChallengeGroup> mediumChallenges;
    public List<ChallengeGroup> mediumAnimationChallenges;

    public List<ChallengeGroup> hardChallenges;
    public List<ChallengeGroup> hardAnimationChallenges;

    /// <summary>
    /// Replaces the picked group only while DebugOverride is set and this field is assigned.
    /// </summary>
    public ChallengeGroup Override;
    public bool DebugOverride;

    private int currentID;

    private void Awake() {
        ResetOrder();
    }

    public void ResetOrder() {
        currentID = 0;

        if ( randomizeOrder ) {
            // Ordering by fresh GUIDs shuffles each list into a new List, which replaces the
            // inspector list for the rest of the run.
            easyChallenges = easyChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();
            mediumChallenges = mediumChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();
            hardChallenges = hardChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();


            easyAnimationChallenges = easyAnimationChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();
            mediumAnimationChallenges = mediumAnimationChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();
            hardAnimationChallenges = hardAnimationChallenges.OrderBy( a => System.Guid.NewGuid() ).ToList();
        }
    }



    public ChallengeGroup GetNextChallengeGroup(int difficulty, int animationID = -1) {

        ChallengeGroup newChallengeGroup = null;

        List<ChallengeGroup> animationChallengeList = null;
        List<ChallengeGroup> moveChallengesList = null;

        string debugString = string.Empty;

        if ( difficulty == 0 ) {
            animationChallengeList = easyAnimationChallenges;
            moveChallengesList = easyChallenges;
            debugString = "easy ";
        } else if ( difficulty == 1 ) {
            animationChallengeList = mediumAnimationChallenges;
            moveChallengesList = mediumChallenges;
            debugString = "medium ";
        } else {
            //Mix
            if (Random.value > 0.5f) {
                animationChallengeList = hardAnimationChallenges;
                moveChallengesList = hardChallenges;
                debugString = "hard ";
            } else {
                animationChallengeList = mediumAnimationChallenges;
                moveChallengesList = mediumChallenges;
                debugString = "medium ";
            }
        }

        // Example: with 4 animation groups, ID 2 selects the third group, while ID -1 or 4 falls
        // back to a random regular group.
        if (animationID >= 0 && animationID < animationChallengeList.Count)
        {
            newChallengeGroup = animationChallengeList[animationID];
            debugString = debugString + "anim " + animationID;
        }else
        {
            // Integer Random.Range excludes the upper bound, so the index stays within the list.
            int randomID = Random.Range(0, moveChallengesList.Count);
            newChallengeGroup = moveChallengesList[randomID];
            debugString += randomID + string.Empty;
        }

        //limited for debugging
        if ( DebugOverride && Override != null )
            newChallengeGroup = Override;

        // Each flag is drawn independently with a one-in-two chance, and only when the group's
        // allowFlip is true.
        bool flip = false;
        bool mirror = false;

        if ( newChallengeGroup.allowFlip ) {
            if ( Random.value < 0.5f ) {
                flip = true;
            }
        }

        if ( newChallengeGroup.allowFlip ) {
            if ( Random.value < 0.5f ) {
                mirror = true;
            }
        }

        for ( var i = 0; i < newChallengeGroup.challenges.Count; i++ ) {
            // Null entries are logged with the difficulty, the group and the slot, then skipped,
            // so the rest of the group still shows.
            if ( newChallengeGroup.challenges[ i ] == null ) {
                Debug.Log( "Found a missing challenge in group " + debugString + " (" + i + ")" );
                continue;
            }
            newChallengeGroup.challenges[ i ].Show( flip, mirror );
        }

        currentID++;

        return newChallengeGroup;
    }
}
