using UnityEngine;

public class MoveOnNormals : MonoBehaviour {
	public float raycastLength;
	public LayerMask raycastMask = new LayerMask();

	public float adjustSpeed = 10f;

	private float weight = .1f;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private Vector3 targetNormal;
	RaycastHit hit;
    public float distance;
    public Transform player;
    void Update () {
		// if the ray hits a surface
		if(Physics.Raycast(transform.position, -transform.up, out hit, raycastLength, raycastMask)) {

			// if normals exacly match, dont do anything
			if(hit.normal == transform.up) {
				return;
			}

			// initialize the blending if we hit a new normal
			if(hit.normal != targetNormal) {
				targetNormal = hit.normal;
				fromRotation = transform.rotation;
				toRotation = Quaternion.FromToRotation(transform.up, hit.normal) * fromRotation;
				weight = 0f;
			}

			// do the blending in weight until they match normals
			if(weight <= 1) {
				weight += Time.deltaTime * adjustSpeed;
				transform.rotation =  Quaternion.Slerp(fromRotation, toRotation, weight);
			}

            
				// Keeps the object a fixed distance above the hit point along its new up axis,
				// so it sticks to the surface after the rotation.
				transform.position = hit.point + transform.up.normalized * distance;
			
			
		}

        // Runs even when the ray misses, so the object keeps easing toward the player's rotation
        // every frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, player.rotation, Time.deltaTime);
        
	}
}
