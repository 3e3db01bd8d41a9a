/*
 * Replaces itself with an Obstacle copy at its own position, using the prefab's height and its own
 * rotation, parents the copy to its own parent, then destroys its own object.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour {

    public Transform Obstacle;
        
    void Awake()
    {
        Vector3 newPos = transform.position.withY(Obstacle.position.y);
        Transform child = (Transform) Instantiate(Obstacle, newPos, transform.rotation);
        child.parent = transform.parent;
        Destroy(this.gameObject);
    }

    void OnDrawGizmos()
    {
        DrawIcon(this.gameObject, 4);
    }
    private void DrawIcon(GameObject gameObject , int idx) { 
        
    }

    private GUIContent GetTextures( string baseName, string postFix, int index ) {

        return null;
    }
}
