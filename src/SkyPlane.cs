using UnityEngine;

public class SkyPlane : MonoBehaviour {
    [SerializeField] Transform distObj;
    public float speed = 50;
    public float height = 150;
	void Update () {
        var dpos1 = distObj.position;
        var dis1 = dpos1 - transform.position;
        dis1.y = 0;
        dis1.Normalize();
        
        var dis2 = new Vector3(-dis1.z,0,dis1.x);
        
        var preMove = transform.position + dis2 * speed * Time.deltaTime;

        preMove.y = this.height + Mathf.Cos(dis2.x * 8) * 40;
        
        transform.position = preMove;

        
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Vector3.up);
	}
}
