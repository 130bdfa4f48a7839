/*
 * Shared behaviour for tappable menu buttons. A mouse or touch press goes through
 * ProcessButtonDown, which checks that the button and its parent menu are active. ActivateButton
 * then forwards the button's enum value to the menu's ProcessButtonDown. A handled press can toss
 * roses and starts a scale pulse that Update plays out. An optional shine object spins and
 * breathes while active, and SetAvailable dims the text and toggles that shine.
 */
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
	protected float scaleTimeMax = 0.2f;

	public MenuBase parentMenu;

	/// <summary>
	/// First power-up value in BUTTONS, marking where the power-up range begins.
	/// </summary>
	public static BUTTONS powerupStartEnum = BUTTONS.POWERUP_EXPLOSION;

	public enum BUTTONS
	{
		PLAY = 0,
		RESTART,
		PREVIOUS,
		NEXT,
		DISABLE_M_TOUCH,
		WINNERS_CIRCLE,
		RANDOMIZE,
		TRASH,
		PAUSE,
		RESUME,
		POWERUP_EXPLOSION,
		POWERUP_BOOST,
		POWERUP_FREEZE,
		POWERUP_BLOCKER,
		POWERUP_INVINCIBLE,
		POWERUP_UP,
		POWERUP_STOMP,
		POWERUP_TINY,
		POWERUP_SLOW,
		POWERUP_GIANT,
		POWERUP_SAND,
		POWERUP_CHOMP,
		POWERUP_FLY,
		POWERUP_GOBBLE,
		POWERUP_FEATHER,
		POWERUP_BOOTIES,
		POWERUP_DREIDEL,
		POWERUP_LASER,
		POWERUP_SNOW,
		POWERUP_CLAW,
		CUSTOMIZE,
		UPGRADES,
		WEB_LINK,
		SPONSORS,
		BACK_MENU,
		NEXT_MENU,
		BUY_UPGRADE1,
		BUY_UPGRADE2,
		BUY_UPGRADE3,
		BUY_UPGRADE4,
		BUY_UPGRADE5,
		OPEN_UPGRADE1,
		OPEN_UPGRADE2,
		OPEN_UPGRADE3,
		OPEN_UPGRADE4,
		OPEN_UPGRADE5,
		WATCH_VIDEO,
		YES,
		NO,
		SPIN_WHEEL,
		MENU_CONNECT,
		LIKE,
		RATE,
		PARTY,
		BUY_PARTY_MODE,
		SELECT_TRACK,
		RESTORE_PURCHASES,
		BUY_BREED,
		PURCHASE_ROSE_BUNCH,
		PURCHASE_ROSE_BOUQUET,
		PURCHASE_ROSE_VASE,
		PURCHASE_ROSE_GARLAND,
		PURCHASE_REMOVE_ADS,
		PURCHASE_6,
		PURCHASE_7,
		PURCHASE_8,
		PURCHASE_9,
		PURCHASE_10,
		REDEEM_CODE,
		NEXT_TYPE,
		WATCH_VIDEO_STRIPE,
		FREE_GIFT,
		/// <summary>
		/// These two names share the integer value of POWERUP_INVINCIBLE, so they cannot be told
		/// apart from it.
		/// </summary>
		POWERUP_MULTI = POWERUP_INVINCIBLE,
		POWERUP_SMASH = POWERUP_INVINCIBLE,
	}
	public BUTTONS buttonIndex;

	/// <summary>
	/// Scale captured in Start; the press pulse multiplies it and finally restores it.
	/// </summary>
	protected float baseScaleX = 1f;
	protected float baseScaleY = 1f;
	protected float scaleTimer;
	protected float scaleUpSize = 0.8f;
	/// <summary>
	/// When set, the button hides itself once its pulse finishes.
	/// </summary>
	protected bool scaleFromPress = true;
	protected bool pulseDisappear = false;
	protected bool available = true;

	public GameObject shineLight;
	float spinSpeed = 30f;
	float timeOffset;

	public virtual void Start()
	{
		baseScaleX = gameObject.transform.localScale.x;
		baseScaleY = gameObject.transform.localScale.y;

		// A random phase so that several shines do not pulse in step.
		timeOffset = Random.Range(0f,20f);

		// Falls back to a MenuBase on the direct parent object, which requires a parent transform
		// when no menu is assigned in the scene.
		if( parentMenu == null)
		{
			MenuBase tempMenu = transform.parent.gameObject.GetComponent<MenuBase>();
			if( tempMenu != null)
			{
				parentMenu = tempMenu;
			}
		}
	}

	public void SetScaleFromPress( bool newScaleFromPress)
	{
		scaleFromPress = newScaleFromPress;
	}

	public virtual void FinishUnlock()
	{
		if( GameController.DebugLog) Debug.Log( name + " finish Unlock BASE");
	}
	
	public void TurnOnShine( bool toggle)
	{
		if( toggle)
		{
			TurnOnShine();
		}
		else
		{
			TurnOffShine();
		}
	}
	
	public void TurnOnShine()
	{
		if( shineLight != null)
		{
			shineLight.gameObject.SetActive( true);
		}
	}

	public void TurnOffShine()
	{
		if( shineLight != null)
		{
			shineLight.gameObject.SetActive( false);
		}
	}

	public virtual void Update()
	{
		// shine stuff
		if( shineLight != null)
		{
			if( shineLight.gameObject.activeSelf)
			{
				shineLight.transform.eulerAngles = new Vector3( 0f, 0f, shineLight.transform.eulerAngles.z + spinSpeed * Time.deltaTime);
				// The shine spins 30 degrees per second while its x and y scales each swing
				// between 0.7 and 1.3, 4 radians out of phase.
				shineLight.transform.localScale = new Vector3( 0.3f * Mathf.Sin( Time.time + 4f + timeOffset) + 1f, 
				                                              0.3f * Mathf.Sin( Time.time + timeOffset) + 1f, 
				                                              1f);
			}
		}

		if( scaleTimer > 0f)
		{
			scaleTimer -= Time.deltaTime;

			if( scaleTimer > 0f)
			{
				// The bump shrinks linearly as the timer runs down: just under 1.8 times the base
				// scale at the start, 1.4 halfway, and the exact base scale once the timer reaches
				// zero.
				float scaleBump = 1f + Mathf.Lerp( 0f, scaleUpSize, scaleTimer / scaleTimeMax);
				gameObject.transform.localScale = new Vector3( baseScaleX * scaleBump, 
				                                              baseScaleY * scaleBump, 
				                                              1f);
			}
			else
			{
				gameObject.transform.localScale = new Vector3( baseScaleX, 
				                                              baseScaleY, 
				                                              1f);
				if( pulseDisappear)
				{
					gameObject.SetActive( false);
				}
			}
		}
	}

	/// <summary>
	/// Starts the pulse only while scaleFromPress is set, which SetScaleFromPress can turn off.
	/// </summary>
	void PulseScaleFromPress()
	{
		if( scaleFromPress == true)
		{
			scaleTimer = scaleTimeMax;
		}
	}

	public void SetButtonText( string newName)
	{
		TextMesh tempText = GetComponent<TextMesh>();
		if( tempText != null)
		{
			tempText.text = newName;
		}
	}

	/// <summary>
	/// The flag is always stored and controls ActivateButton, but dimming only happens when a
	/// TextMesh is on this same object.
	/// </summary>
	public virtual void SetAvailable( bool newAvail)
	{
		available = newAvail;
		TextMesh mainText = GetComponent<TextMesh>();
		if( mainText != null)
		{
			// Keeps the material's colour and changes only alpha: 1 when available, 0.3 when not.
			Color color = mainText.GetComponent<Renderer>().material.color;
			if( available == true)
			{
				mainText.GetComponent<Renderer>().material.color = new Color( color.r, color.g, color.b, 1f);
				TurnOnShine();
			}
			else
			{
				mainText.GetComponent<Renderer>().material.color = new Color( color.r, color.g, color.b, 0.3f);
				TurnOffShine();
			}
		}
	}

	public virtual void ActivateButton()
	{
		// An unavailable button still pulses as feedback but never reaches the menu.
		if( available == false)
		{
			PulseScaleFromPress();
		}
		else if( parentMenu.ProcessButtonDown( buttonIndex, this))
		{
			// Only a press the menu reports as handled tosses roses (when the menu's throwsRoses
			// is set) and pulses the button; parentMenu must be assigned here.
			if( parentMenu.throwsRoses)
			{
				// toss roses
				MenuBase.TossRoses( transform.position);
			}
			PulseScaleFromPress();
		}
	}

	public virtual void ProcessButtonDown()
	{
		// The press is dropped if no menu is known or if the menu or the button object is
		// inactive.
		if( parentMenu != null)
		{
			if( parentMenu.gameObject.activeSelf == true)
			{
				if( gameObject.activeSelf == true)
				{
					ActivateButton();
				}
			}
		}
	}

	// editor button down
	public virtual void OnMouseDown()
	{
		// Mouse clicks count only on the listed editor and desktop player platforms; elsewhere,
		// presses arrive through OnTouchDown.
		if( Application.platform == RuntimePlatform.WindowsEditor ||
		    Application.platform == RuntimePlatform.OSXEditor ||
		    Application.platform == RuntimePlatform.OSXPlayer ||
		    Application.platform == RuntimePlatform.WindowsPlayer ||
		    Application.platform == RuntimePlatform.LinuxPlayer)
		{
			ProcessButtonDown();
		}
	}

	// touch button down
	public virtual void OnTouchDown()
	{
		if( GameController.DebugLog) Debug.Log( "OnTouchDown " + name + " parent " + parentMenu.name);
		ProcessButtonDown();
	}
}
