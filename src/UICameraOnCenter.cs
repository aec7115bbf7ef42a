using UnityEngine;

/// <summary>
/// Springs the draggable camera so that the child closest to the chosen pivot, plus margin, is
/// centered.
/// </summary>
public class UICameraOnCenter : MonoBehaviour {

	/// <summary>
	/// Draggable camera that will be centered.
	/// </summary>
	
	public UICameraDraggable cameraDraggable;
	
	/// <summary>
	/// The strength of the spring.
	/// </summary>

	public float springStrength = 8f;
	
	public Vector3 margin = Vector2.zero;

	Camera camera_cache;
	Transform cameraTransform;
	public Pivot pivot;

	/// <summary>
	/// The object the camera was last centered on.
	/// </summary>
	
	public GameObject centeredObject;

	public System.Action<GameObject> onCenterFinish;

	Transform cacheTrans;

	void Awake () {
		cacheTrans = transform;

		if (cameraDraggable) {
			cameraTransform = cameraDraggable.transform;
			camera_cache = cameraTransform.GetComponent <Camera>();
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Registers with the draggable and recenters right away, so enabling this snaps to the nearest
	/// child.
	/// </summary>
	void OnEnable () {
		if (cameraDraggable) {
			cameraTransform = cameraDraggable.transform;
			camera_cache = cameraTransform.GetComponent<Camera>();
			cameraDraggable.cameraOnCenter = this;
			Recenter ();
		}
	}

	void OnDisable () {
		if (cameraDraggable) {
			cameraDraggable.cameraOnCenter = null;
		}
	}

	/// <summary>
	/// Top is the fallback branch, so any value other than Bottom or Center uses the top edge. The
	/// viewport z is 0, which places the point on the camera plane.
	/// </summary>
	public Vector3 GetCameraPivot () {
		Vector3 size = Vector3.zero;
		if (pivot == Pivot.Bottom) {
			size = camera_cache.ViewportToWorldPoint (new Vector3(0.5f, 0f, 0f));
		} else if (pivot == Pivot.Center) {
			size = cameraTransform.position;
		} else {
			size = camera_cache.ViewportToWorldPoint (new Vector3(0.5f, 1f, 0f));
		}

		return size;
	}

	/// <summary>
	/// Center the camera on the closest child.
	/// </summary>

	public void Recenter () {
		// No draggable camera -- no centering possible
		if (cameraDraggable == null)
			return;

		// No targets -- no centering necessary
		int selfChildCnt = cacheTrans.childCount;
		if (selfChildCnt == 0) return;
		
		Vector3 panelCenter = GetCameraPivot ();
		panelCenter += margin;

		float min = float.MaxValue;
		Transform tCenter = null;

		for (int i = 0; i < selfChildCnt; ++i) {
            Transform trans = cacheTrans.GetChild(i);
			
			float sqrDist = Vector3.SqrMagnitude (trans.position - panelCenter);
			// A strict comparison keeps the first of two equally close children.
			if (sqrDist < min) {
				min = sqrDist;
				tCenter = trans;
			}
		}

		// Center on the the transform
		CenterOn (tCenter, panelCenter);
	}
	
	/// <summary>
	/// Force the camera to become centered on the specified target.
	/// </summary>
	
	void CenterOn (Transform target, Vector3 panelCenter) {
		// Cleared first so an early return leaves no target and OnFinishCenter skips the callback.
		centeredObject = null;

		if (cameraDraggable == null) {
			return;
		}

		if (target == null) {
			return;
		}

		centeredObject = target.gameObject;

		// For example, a child at (3,2) with a pivot at (0,0) moves the camera by (3,2).
		Vector3 offset = target.position - panelCenter;
		
		Vector2 scale = cameraDraggable.scale;
		// Axes the draggable cannot move along are kept fixed.
		if (scale.x == 0f) {
			offset.x = 0f;
		}

		if (scale.y == 0f) {
			offset.y = 0f;
		}

		// Zeroed so the camera's depth never changes.
		offset.z = 0f;

		SpringPosition sp = SpringPosition.Begin (cameraTransform.gameObject, cameraTransform.transform.position + offset, springStrength);
		// The target was computed in world coordinates, so the spring must work in world space.
		sp.worldSpace = true;

		sp.onFinished = OnFinishCenter;
	}

	void OnFinishCenter () {
		if (centeredObject != null && onCenterFinish != null) {
			onCenterFinish (centeredObject);
		}
	}

	public enum Pivot {
		Top,
		Center,
		Bottom,
	}
	
	void OnDrawGizmosSelected () {
		if (centeredObject == null)
			return;
		Gizmos.color = Color.green;
		Gizmos.DrawSphere (centeredObject.transform.position + margin, 0.1f);
		if (cameraTransform){
			Gizmos.color = Color.red;
			Gizmos.DrawSphere (cameraTransform.position, 0.08f);
		}
	}
}
