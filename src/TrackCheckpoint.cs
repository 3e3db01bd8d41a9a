/*
 * Marks a track checkpoint; SegwayPlayerController compares the hidden globalIndex between frames
 * to detect riding backwards.
 */
using UnityEngine;

public class TrackCheckpoint : MonoBehaviour {

    public int trackPartIndex;
    [HideInInspector]
    public int globalIndex;

    void OnDrawGizmos() {
        Gizmos.color = Color.gray;
        DrawIcon(gameObject, 0);
    }

    void DrawIcon(GameObject gameObject, int idx) {
    }
    private GUIContent GetTextures(string baseName, string postFix, int index) {
        return null;
    }
}
