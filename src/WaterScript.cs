/*
 * Moves the water up and down between two heights by a fixed step each frame, and changes the
 * water shader's _Speed value each time the direction turns.
 */
using UnityEngine;

public class WaterScript : MonoBehaviour {
    [SerializeField]
    private MeshRenderer m_Mesh;
	Transform m_Transform;
    [SerializeField]
	private float m_Speed = 0.001f;
	bool up;
    [SerializeField]
    private float m_UpBound = 16.00f;
    [SerializeField]
    private float m_DownBound = 15.8f;
	// Use this for initialization
	void Start () {
		m_Transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 pos = m_Transform.position;
        if (up)
        {
			m_Transform.position = new Vector3(pos.x, pos.y + m_Speed, pos.z);
			// The bound is tested on the position read before this frame's step, so the turn comes
			// one step late. Going up from 16.0 by 0.001, the water reaches 16.002 before it heads
			// down.
			if (pos.y > m_UpBound) {
				up = false;
				m_Mesh.material.SetFloat("_Speed", 0.5f);
			}
        }
        else
        {
			m_Transform.position = new Vector3(pos.x, pos.y - m_Speed, pos.z);
			if (pos.y < m_DownBound) {
				up = true;
				m_Mesh.material.SetFloat("_Speed", 1f);
			}
        }
	}
}
