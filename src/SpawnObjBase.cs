using UnityEngine;

/// <summary>
/// Shared base for track obstacles: on/off pooling, ice freezing, finish-line removal and a
/// per-state timer.
/// </summary>
public class SpawnObjBase : MonoBehaviour {

	public Vector3 origPos = new Vector3();
	public float bumpPushMod = 1.0f;
	public float bumpSpinMod = 1.0f;

	public bool activeObj = false;
	public STATES currentState;
	public float currentStateTimer = 0;
	protected Rigidbody2D rigid2D;

	protected bool origStored = false;
	[HideInInspector]
	public bool placedInLevel = false;
	
	protected Vector3 origEulers = new Vector3();
	
	public static Color icedColor  = new Color(0.3f, 0.3f, 1, 1);
	
	protected bool icedFrozen = false;
	
	public enum STATES{OFF, ACTIVE, HELP, BUMPED, ATTRACT, PRE_ATTACK, ATTACK, ATTACK_WAIT, POST_ATTACK};
	
	public virtual void Awake()
	{
		// Stores the spawn pose only once, so later TurnOff/TurnOn cycles keep the first recorded
		// position.
		if(!origStored)
		{
			origPos = transform.position;
			origEulers = transform.eulerAngles;
			origStored = true;
		}
	}
	
	public virtual void Start()
	{
        rigid2D = gameObject.GetComponent<Rigidbody2D>();	
	}
	
	public void DisableRigidBody()
	{
		if(rigid2D != null)
		{
			rigid2D.collisionDetectionMode = CollisionDetectionMode2D.None;
			// Kinematic with no collision detection, so a hidden object takes no forces.
			rigid2D.isKinematic = true;
		}
	}
	public void EnableRigidBody()
	{
		if(rigid2D != null)
		{
			rigid2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
			rigid2D.isKinematic = false;
		}
	}

	public virtual void SetState(STATES newState)
	{
		currentState = newState;
		currentStateTimer = 0;
	}

    public virtual void TurnOff()
    {
		DisableRigidBody();
		
		if (!origStored)
		{
			origPos = transform.position;
			origEulers = transform.eulerAngles;
			origStored = true;
		}
		// Shifts the object away by a fixed offset instead of only hiding it; it is added, so the
		// position before turning off still matters.
		transform.position += GameController.turnOffPos;

        activeObj = false;
		
		// Turning off clears ice, so a pooled object never comes back frozen.
		SetNotIceFrozen();

        SetState(STATES.OFF);
        gameObject.SetActive(false);
    }
    public virtual void TurnOn(Vector3 startPos)
    {
        gameObject.SetActive(true);
        // Until a spawn pose has been stored, startPos is ignored and the object stays where it
        // is.
        if (origStored)
        {
            transform.position = startPos;
        }
		
		EnableRigidBody();
        activeObj = true;
		
		SetNotIceFrozen();
		
        SetState(STATES.ACTIVE);
    }
	
	/// <summary>
	/// Turns the object back on at the first stored position.
	/// </summary>
	public virtual void TurnOnParty()
	{
		if (!origStored)
		{
			origPos = transform.position;
			origStored = true;
		}
		TurnOn(origPos);
	}
	
	public virtual void HitFinishLine()
	{
        TurnOff();
	}
	
	public virtual void HitFinishLineTrigger()
	{
        TurnOff();
	}

	public virtual void OnTriggerEnter2D(Collider2D other){
		// Only in single-player does touching the finish-line creeper remove the object; this
		// covers both trigger and solid collisions.
		if(GameController.staticGC.singlePlayer && other.gameObject == GameController.staticGC.finishLineCreeper.gameObject)
		{
			HitFinishLine();
		}
	}
	
	public virtual void OnCollisionEnter2D(Collision2D other){
		if(GameController.staticGC.singlePlayer && other.gameObject == GameController.staticGC.finishLineCreeper.gameObject)
		{
			HitFinishLine();
		}
	}

	public virtual bool Explode()
	{
		ExplodeIced();
		// By default an explosion counts as a smash with no smasher or pusher.
		return Smashed(null, null);
	}	
	
	public virtual void ExplodeIced()
	{
		if(icedFrozen)
		{
			float spreadNum = 1;
			for(int i = 0; i < 3; i ++)
			{
				Vector3 pos = new Vector3(Random.Range(-spreadNum, spreadNum), Random.Range(-spreadNum, spreadNum), 0);
				Vector3 spawnPos = pos + transform.position;
				FxSpawnHelp.staticThis.startDir = pos;
				FxContainer.staticThis.iceChunkList.Spawn(spawnPos);
			}
		}
	}
	
	public bool IsIcedFrozen()
	{
		return icedFrozen;
	}
	
	public virtual void ResetRigidBody()
	{
		
	}
	
    public static void SetNewColor(GameObject thisObj, Color newColor)
    {
        Renderer thisRend = thisObj.GetComponent<Renderer>();
        if (thisRend != null)
        {
            thisRend.material.color = newColor;
        }

        // Recolours only the object and its direct children, not deeper descendants.
        foreach (Transform child in thisObj.transform)
        {
            if (child != null)
            {
                thisRend = child.gameObject.GetComponent<Renderer>();
                if (thisRend != null)
                {
                    thisRend.material.color = newColor;
                }
            }
        }
    }

	
	public virtual void SetNotIceFrozen()
	{
		icedFrozen = false;
		
        SetNewColor(gameObject, Color.white);
                    
		if(rigid2D != null)
		{									
			// Subclasses put their normal drag back here; the base does nothing, so drag set by
			// freezing stays at 1000.
			ResetRigidBody();
		}		
	}
	
	public virtual void SetIceFrozen()
	{
		// Freezing twice is ignored, so colour and drag are set only once.
		if(!icedFrozen)
		{
			icedFrozen = true;
						
			if(rigid2D != null)
			{				
				rigid2D.angularDrag = 1000;
				rigid2D.drag = 1000;
			}
						
			SetNewColor(gameObject, icedColor);
		}
	}
    public virtual void AddForce(Vector2 newForce)
    {
        if (rigid2D != null)
        {
            if (!rigid2D.isKinematic)
            {
                rigid2D.AddForce(newForce);
            }
        }
    }
	
	public virtual bool Smashed(GameObject smashObj, GameObject pushObj)
	{
		return false;
	}
	
	public virtual void Update()
	{
		currentStateTimer += Time.deltaTime;	
	}
}
