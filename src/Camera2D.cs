/*
 * Orthographic camera that follows a target with smoothing and keeps x within a limit. It never
 * moves down while following and eases its zoom toward targetZoom every frame. Start publishes the
 * camera component, its starting position and size, and the instance through static fields.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour
{
	enum STATES
	{
		ON = 0,
	}

	public static Vector3 originalPos;
	public static float originalSize;
	public static Camera2D staticCamera;
	public GameObject followTarget;
	public Vector3 followOffset = new Vector3( 0f, 0f, 0f);
	public bool focusOnGround = false;
	float lockX;

	public static Camera cameraComp;
	float onscreenSize = 13f;

	/// <summary>
	/// Position before the latest follow step; LastMove reports the movement from it.
	/// </summary>
	Vector3 oldPos = new Vector3();
	
	
	float followLerp = 0.1f;
	public float targetZoom = 9f;
	float zoomLerp = 0.05f;

	float currentStateTimer;
	STATES currentState;

	// Use this for initialization
	void Start ()
	{
		cameraComp = GetComponent<Camera>();
		originalPos = transform.position;
		originalSize = cameraComp.orthographicSize;
		staticCamera = this;
	}

	void SetState( STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0f;
	}

	/// <summary>
	/// Sets both the actual and the target size, so no easing follows.
	/// </summary>
	public void ZoomSnap( float newTarget)
	{
		cameraComp.orthographicSize = newTarget;
		targetZoom = newTarget;
	}

	public void ResetToOrigin()
	{
		transform.position = new Vector3( 0f,0f,-30f);
		followTarget = null;
	}

	public void SetFollowTarget( GameObject newTarget)
	{
		followTarget = newTarget;
	}

	/// <summary>
	/// Needs a follow target; jumps straight to it plus the offset.
	/// </summary>
	public void SnapToTarget()
	{
		transform.position = followTarget.transform.position + followOffset;
	}

	/// <summary>
	/// True when the point lies strictly inside a 26 by 26 square centred on the camera.
	/// </summary>
	public bool OnScreen( Vector3 checkPos)
	{
		if( checkPos.x > transform.position.x - onscreenSize &&
		   checkPos.x < transform.position.x + onscreenSize &&
		   checkPos.y > transform.position.y - onscreenSize && 
		   checkPos.y < transform.position.y + onscreenSize)
		{
			return true;
		}
		return false;
	}

	public Vector3 LastMove()
	{
		return transform.position - oldPos;
	}

	// Update is called once per frame
	void Update ()
	{
		currentStateTimer += Time.deltaTime;

		if( followTarget != null)
		{
			oldPos = transform.position;
			// Each frame closes 10% of the gap to the target plus offset, so a camera 10 units
			// behind ends up 9 behind.
			Vector3 newPos = new Vector3( Mathf.Lerp( transform.position.x, followTarget.transform.position.x + followOffset.x, followLerp),
			                             Mathf.Lerp( transform.position.y, followTarget.transform.position.y + followOffset.y, followLerp),
			                             transform.position.z);
			// x is held within plus or minus lockX and then always pulled another 10% toward 0.
			if( newPos.x < -lockX)
			{
				newPos.x = -lockX;
			}
			else if( newPos.x > lockX)
			{
				newPos.x = lockX;
			}
			{
				newPos.x = Mathf.Lerp( newPos.x, 0f, 0.1f);
			}

			// The camera may rise but never descends while following.
			if( newPos.y < oldPos.y)
			{
				newPos.y = oldPos.y;
			}

			transform.position = newPos;
		}

		// Zoom closes 5% of the gap each frame, even without a follow target.
		cameraComp.orthographicSize = Mathf.Lerp( cameraComp.orthographicSize, targetZoom, zoomLerp);
	}
}
