using UnityEngine;

/// <summary>
/// Drives an object forward at speed, pinned to a height of -5, and sends it back to its start pose
/// facing target once it comes within 5 units (squared distance 25).
/// </summary>
public class SimpleMovementController : MonoBehaviour {
	
	public Vector3 target;
	public float speed;

	private Vector3 startPos;
	private Quaternion startRot;
	
	private void Start()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}
	
	private void Update()
	{
		transform.Translate(Vector3.forward*Time.deltaTime*speed);
		transform.position = new Vector3(transform.position.x, -5, transform.position.z);

		float sqrDistance = (target-transform.position).sqrMagnitude;
		if (sqrDistance <= 25) {
			Respawn();
		}
	}
	
	private void Respawn()
	{
		transform.position = startPos;
		transform.rotation = startRot;
		transform.LookAt(target);
	}
}
