/*
 * Runs a rose-paid prize wheel as a state machine that SetState enters and FixedUpdate advances
 * each physics step. Start clones one slice template into sixteen slices around the wheel centre
 * and fills their prizes from one of seven fixed layouts. Mouse and touch callbacks only set flags
 * and a starting pointer vector. In READY, FixedUpdate turns the wheel by hand; on release it
 * converts the last drag step into torque and enters SPINNING. The spin then tracks the slice
 * whose peg is nearest the peg hitter, and once the wheel stops it pays that slice and returns to
 * WAIT_START, or to NO_MONEY when the next spin can't be paid.
 */
using System;
using UnityEngine;

public class SpinWheelObj : MonoBehaviour
{
	/// <summary>
	/// Starting price in roses; ResetCost puts spinCostRoses back to this value.
	/// </summary>
	public static int spinCostRosesStart = 5;

	public int spinCostRoses = spinCostRosesStart;
	/// <summary>
	/// Added to the price after each paid spin, so with the defaults the prices run 5, 10, 15 and
	/// so on.
	/// </summary>
	public int spinCostRosesInflation = 5;

	public GameObject spinTitle;

	public GameObject prizeShowGroup;
	public GameObject prizeTitleText;
	public GameObject prizeNoShowText;
	public GameObject prizeArtGroup;
	public GameObject prizeArtBack;

	public GameObject nextCostGroup;

	public BankShowObj bankShowObj;
	public BankShowObj bankShowObjGold;

	public BackButton backButton;

	public TextMesh costRoseTextTitle;
	public TextMesh costRoseText;
	public GameObject costRoseArt;

	public SpinSlice spinSliceCopy;
	/// <summary>
	/// Sixteen slices 22.5 degrees apart; each prize table below holds exactly one entry per slice,
	/// matched by index.
	/// </summary>
	private SpinSlice[] slices = new SpinSlice[16];

	private float touchSpinLastAngle = 0f;
	/// <summary>
	/// Last nonzero per-step drag rotation in degrees; on release it is scaled into the launch
	/// torque.
	/// </summary>
	private float lastSpinAngleSpeed = 0f;
	private bool touchingDown = false;
	private bool mouseDown = false;

	private Rigidbody rbody;
	private float spinSpeed = 0f;
	private float lastSpinAngle = 0f;

	private Vector2 deltaTouchPos = new Vector2();
	private Vector2 lastTouchPos = new Vector2();
	private Vector3 lastRealTouchVec = new Vector3();
	private float spinDir = 1f;

	/// <summary>
	/// Slice whose peg was nearest the peg hitter on the latest spinning step; the prize states
	/// read it as the winning slice.
	/// </summary>
	private int lastTouchedIndex = 0;

	public PegHitter pegHitter;

	/// <summary>
	/// World distance under which a slice's peg counts as hitting the peg hitter.
	/// </summary>
	private static float pegCloseDist = 0.48f;

	/// <summary>
	/// The wheel counts as stopped when its z angle changes by less than this many degrees in one
	/// step, after at least minSpinTime seconds of spinning.
	/// </summary>
	private static float stoppedSpinDiff  = 0.1f;
	private static float minSpinTime = 2f;

	private static float spinAngularDrag = 0.6f;
	/// <summary>
	/// Drag used in PRIZE_PREP so the wheel halts while the prize is shown; spinAngularDrag lets it
	/// coast during a spin.
	/// </summary>
	private static float stopAngularDrag = 1000f;

	/// <summary>
	/// Index of the active prize table, 0 to 6; PickSlickPrize maps 0 to prizeTypes1 and 6 to
	/// prizeTypes7.
	/// </summary>
	private int prizeGroup = 0;
	private static int prizeGroupMax = 7;

	/// <summary>
	/// Seconds between repeated prize bells during PRIZE_PREP.
	/// </summary>
	private static float prizeSoundTimeMax = 0.3f;
	float prizeSoundTimer = 0f;

	/// <summary>
	/// Layout for prizeGroup 0; entry i becomes the prize of slice i.
	/// </summary>
	private SpinSlice.PRIZE_TYPE[] prizeTypes1 = { 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL 
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes2 = { 
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM,
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.BLANK
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes3 = { 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL 
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes4 = { 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK 
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes5 = { 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK 
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes6 = { 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.GOLD, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.BLANK 
	};

	private SpinSlice.PRIZE_TYPE[] prizeTypes7 = { 
		SpinSlice.PRIZE_TYPE.BLANK, 
		SpinSlice.PRIZE_TYPE.ROSES_LARGE, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_MEDIUM, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.SPIN_AGAIN, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.ROSES_SMALL, 
		SpinSlice.PRIZE_TYPE.GOLD,
	};

	enum STATES {	OFF, WAIT_START, READY, SPINNING, PRIZE_PREP, PRIZE_AWARD, NO_MONEY };

	STATES currentState = STATES.OFF;
	float currentStateTime = 0f;

	/// <summary>
	/// Banked free spins; a spin uses one of these before it charges roses.
	/// </summary>
	private int freeSpinCount = 0;

	/// <summary>
	/// Resets the state clock and applies the one-time effects of entering a state. OFF and READY
	/// have no case here, so entering them only resets the timer.
	/// </summary>
	void SetState( STATES newState )
	{
		currentState = newState;
		currentStateTime = 0f;

		switch( currentState )
		{
		case STATES.WAIT_START:
		{
			// Each new wait for a spin gets a different prize layout.
			RandomizeWheelFull();

			for( int i = 0; i < slices.Length; i++ )
				slices[i].gameObject.SetActive( true );

			backButton.gameObject.SetActive( true );

			rbody.angularDrag = spinAngularDrag;

			spinTitle.gameObject.SetActive( true );

			costRoseTextTitle.gameObject.SetActive( true );

			prizeArtGroup.gameObject.SetActive( false );
			prizeArtBack.gameObject.SetActive( false );
			prizeShowGroup.gameObject.SetActive( false );
			prizeTitleText.gameObject.SetActive( false );
			prizeNoShowText.gameObject.SetActive( false );

			bankShowObj.gameObject.SetActive( true ); 

			nextCostGroup.gameObject.SetActive( false );

			pegHitter.gameObject.SetActive( true );

			costRoseTextTitle.text = "Cost";

			if(  freeSpinCount > 0 )
			{
				costRoseText.text = "FREE!";

				costRoseArt.gameObject.SetActive( false );
			}
			else
			{
				costRoseText.text = "" + spinCostRoses;

				costRoseArt.gameObject.SetActive( true );
			}
		}
		break;

		case STATES.SPINNING:
		{
			// The spin is paid on entering SPINNING. With a price of 5 and no free spins, 5 roses
			// are charged and the next price becomes 10.
			SaveLoadObj.savedGame.gameData.statSpinwheelUsed++;

			if( freeSpinCount > 0 )
				freeSpinCount--;
			else
			{
				GameController.staticGC.UseRedRoses( spinCostRoses );
				spinCostRoses += spinCostRosesInflation;
			}

			// With no free spin left, the label switches to the next price. Otherwise it keeps the
			// "FREE!" text set in WAIT_START and the rose icon is hidden.
			if( freeSpinCount == 0 )
			{
				costRoseTextTitle.text = "Next ";

				costRoseText.text = "" + spinCostRoses;

				costRoseArt.gameObject.SetActive( true );
			}
			else
			{
				costRoseArt.gameObject.SetActive( false );
			}

			GameController.staticGC.AdsPlayTimeAdd( 10f );

			GameController.staticGC.FindNewFreeSpinTime();

			backButton.gameObject.SetActive( false );
		
			rbody.angularDrag = spinAngularDrag;

			spinTitle.gameObject.SetActive( false );

			prizeArtGroup.gameObject.SetActive( true );
			prizeArtGroup.transform.localScale = new Vector3( 2f, 2f, 1f );	// for button scaling with anim
			prizeArtBack.gameObject.SetActive( true );
			prizeShowGroup.gameObject.SetActive( true );
			prizeTitleText.gameObject.SetActive( false );
			prizeNoShowText.gameObject.SetActive( false );
		}
		break;

		case STATES.PRIZE_AWARD:
		{
			AwardPrize();

			GameController.staticGC.SaveGameProgress();
		}
		break;

		case STATES.PRIZE_PREP:
		{
			backButton.gameObject.SetActive( false );
	
			// The large drag brings the wheel to rest for the prize display.
			rbody.angularDrag = stopAngularDrag;

			spinTitle.gameObject.SetActive( false );

			prizeShowGroup.gameObject.SetActive( true );

			// A non-blank slice gets the bell, the win statistic and the prize art; a blank one
			// gets the bong and the no-prize text.
			if( slices[lastTouchedIndex].GetPrizeType() != SpinSlice.PRIZE_TYPE.BLANK )
			{
				prizeTitleText.gameObject.SetActive( true );
				prizeNoShowText.gameObject.SetActive( false );

				prizeArtGroup.gameObject.SetActive( true );
				prizeArtBack.gameObject.SetActive( true );

				prizeSoundTimer = 0f;

				GameController.staticGC.PlayAudioClip( GameController.staticGC.audioPrizeBell );

				SaveLoadObj.savedGame.gameData.statSpinwheelWon++;
			}
			else
			{
				GameController.staticGC.PlayAudioClip( GameController.staticGC.audioBongHit );

				prizeTitleText.gameObject.SetActive( false );
				prizeNoShowText.gameObject.SetActive( true );

				prizeArtGroup.gameObject.SetActive( false );
				prizeArtBack.gameObject.SetActive( false );
			}

			if( slices[lastTouchedIndex].GetPrizeType() != SpinSlice.PRIZE_TYPE.BLANK )
				bankShowObj.gameObject.SetActive( true ); 
			else
				bankShowObj.gameObject.SetActive( false );
		}
		break;

		case STATES.NO_MONEY:
		{
			spinTitle.gameObject.SetActive( false );

			costRoseTextTitle.gameObject.SetActive( false );

			prizeArtGroup.gameObject.SetActive( false );
			prizeArtBack.gameObject.SetActive( false );
			prizeShowGroup.gameObject.SetActive( false );
			prizeTitleText.gameObject.SetActive( false );
			prizeNoShowText.gameObject.SetActive( false );

			bankShowObj.gameObject.SetActive( false );

			pegHitter.gameObject.SetActive( false );

			backButton.gameObject.SetActive( true );

			for( int i = 0; i < slices.Length; i++ )
				slices[i].gameObject.SetActive( false );

			nextCostGroup.gameObject.SetActive( true );
		}
		break;
		}
	}

	void Start()
	{
		rbody = GetComponent<Rigidbody>();

		slices[0] = spinSliceCopy;

		// 360 / 16 = 22.5 degrees per slice. Slice 4 sits at 90 degrees, so (0, 2.6, 0) rotated
		// about z gives an offset of (-2.6, 0, 0) from the centre.
		float sliceGap = 360f / slices.Length;
		Vector3 pos = new Vector3( 0f, 2.6f, 0f );

		// The integer Random.Range excludes its upper bound, so this yields 0 to 6.
		prizeGroup = UnityEngine.Random.Range( 0, prizeGroupMax );

		for( int i = 0; i < slices.Length; i++ )
		{
			Quaternion posRot = Quaternion.Euler( 0f, 0f, sliceGap * i );

			Vector3 newPos = posRot * pos;

			slices[i] = Instantiate( spinSliceCopy, transform.position + newPos, Quaternion.identity );

			slices[i].transform.parent = transform;

			slices[i].transform.eulerAngles = new Vector3 ( 0f, 0f, sliceGap * i );

			PickSlickPrize( i );
		}

		// The template is hidden after cloning so that only the sixteen clones show.
		spinSliceCopy.gameObject.SetActive( false );

		bool iPhone5AspectRatio = GameController.staticGC.iPhone5AspectRatio();

		// On that aspect ratio the whole wheel's parent is shrunk to 92%.
		if( iPhone5AspectRatio == true )
		{
			float scale = 0.92f;
			transform.parent.transform.localScale = new Vector3( scale, scale, 1f );
		}
	}

	/// <summary>
	/// Copies entry i of the table chosen by prizeGroup onto slice i; a prizeGroup outside 0 to 6
	/// leaves the slice unchanged.
	/// </summary>
	void PickSlickPrize( int i )
	{
		switch( prizeGroup )
		{
		case 0:
			slices[i].SetPrizeType( prizeTypes1[i] );
			break;
		case 1:
			slices[i].SetPrizeType( prizeTypes2[i] );
			break;
		case 2:
			slices[i].SetPrizeType( prizeTypes3[i] );
			break;
		case 3:
			slices[i].SetPrizeType( prizeTypes4[i] );
			break;
		case 4:
			slices[i].SetPrizeType( prizeTypes5[i] );
			break;
		case 5:
			slices[i].SetPrizeType( prizeTypes6[i] );
			break;
		case 6:
			slices[i].SetPrizeType( prizeTypes7[i] );
			break;
		}
	}

	/// <summary>
	/// Picks a layout that always differs from the current one: a roll that matches steps to the
	/// next group, wrapping from 6 to 0. With current 3, a roll of 3 gives 4 and a roll of 5 gives
	/// 5.
	/// </summary>
	void RandomizeWheelFull()
	{
		int randomGroup = UnityEngine.Random.Range( 0, prizeGroupMax );

		if( randomGroup == prizeGroup )
		{
			prizeGroup++;
			if( prizeGroup >= prizeGroupMax )
			{
				prizeGroup = 0;
			}
		}
		else
		{
			prizeGroup = randomGroup;
		}

		for( int i = 0; i < slices.Length; i++ )
		{
			PickSlickPrize( i );
		}
	}

	/// <summary>
	/// Applies the current layout, then advances prizeGroup so the next call uses the following
	/// table.
	/// </summary>
	void RandomizeWheel()
	{
		for( int i = 0; i < slices.Length; i++ )
		{
			PickSlickPrize( i );
		}

		prizeGroup++;
		if( prizeGroup >= prizeGroupMax )
		{
			prizeGroup = 0;
		}
	}

	public void TurnOn()
	{
		gameObject.SetActive( true );

		SetState( STATES.WAIT_START );

		// A random starting rotation, so the wheel doesn't open at the same angle each time.
		transform.eulerAngles = new Vector3( 0f, 0f, UnityEngine.Random.Range( 0f, 360f) );

		bankShowObj.SnapTo();
		bankShowObjGold.SnapTo();

		RandomizeWheelFull();
	}

	public void TurnOff()
	{
		// The object is disabled before the state changes, so no FixedUpdate runs in OFF.
		gameObject.SetActive( false );
		SetState( STATES.OFF );
	}

	public void ResetAll()
	{
		ResetCost();

		freeSpinCount = 0;
	}

	public void ResetCost()
	{
		spinCostRoses = spinCostRosesStart;
	}

	/// <summary>
	/// Shows only the child of prizeArtGroup whose position equals the prize enum value; prize type
	/// 2 shows the third child. The children's order must therefore follow the PRIZE_TYPE order.
	/// </summary>
	void SetPrizeArt( int prizeType )
	{
		int i = 0;
		foreach( Transform art in prizeArtGroup.transform )
		{
			if( i == prizeType )
			{
				art.gameObject.SetActive( true );
			}
			else
				art.gameObject.SetActive( false );

			i++;
		}
	}

	/// <summary>
	/// Pays out the slice at lastTouchedIndex; BLANK and unlisted types give nothing. SPIN_AGAIN
	/// banks a free spin, which the PRIZE_AWARD check then counts as a way to afford the next spin.
	/// </summary>
	private void AwardPrize()
	{
		switch( slices[lastTouchedIndex].GetPrizeType() )
		{
		case SpinSlice.PRIZE_TYPE.GOLD:
			GameController.staticGC.AddGoldRoseCollect();
			break;

		case SpinSlice.PRIZE_TYPE.TWO_GOLD:
			GameController.staticGC.AddGoldRoseCollect();
			GameController.staticGC.AddGoldRoseCollect();
			break;

		case SpinSlice.PRIZE_TYPE.ROSES_SMALL:
			GameController.staticGC.AddRedRoseCollect( SpinSlice.roseSmallAmount );
			GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioRedRoseGet ); 
			break;

		case SpinSlice.PRIZE_TYPE.ROSES_MEDIUM:
			GameController.staticGC.AddRedRoseCollect( SpinSlice.roseMediumAmount );
			GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioRedRoseGet ); 
			break;

		case SpinSlice.PRIZE_TYPE.ROSES_LARGE:
			GameController.staticGC.AddRedRoseCollect( SpinSlice.roseLargeAmount );
			GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioRedRoseGet ); 
			break;

		case SpinSlice.PRIZE_TYPE.SPIN_AGAIN:
		{
			GameController.staticGC.PlayRandomAudioClip( GameController.staticGC.audioWhip ); 

			freeSpinCount++;
		}
		break;
		}
	}

	public bool HasFreeSpin()
	{
		return freeSpinCount > 0;
	}

	/// <summary>
	/// Grants a timed free spin only when none is banked, so these never stack.
	/// </summary>
	public void FreeSpinFromTime()
	{
		if( freeSpinCount == 0 )
			freeSpinCount++;
	}

	/// <summary>
	/// Returns the signed angle in degrees from +x within the xy plane, from -180 to 180: (0,1)
	/// gives 90, (0,-1) gives -90 and (-1,0) gives 180.
	/// </summary>
	float FindVecAngle( Vector3 testVec )
	{
		float testAngle;

		if( testVec.y >= 0f )
			testAngle = Vector3.Angle( testVec, Vector3.right );
		else
			testAngle = -Vector3.Angle( testVec, Vector3.right );

		return testAngle;
	}

	void FixedUpdate()
	{
		// The previous time lets a step detect the moment a threshold is crossed, so a one-time
		// action fires exactly once.
		float prevStateTime = currentStateTime;
		currentStateTime += Time.deltaTime;

		switch( currentState )
		{
		case STATES.WAIT_START:
		{
			if( touchingDown )
				SetState( STATES.READY );
		}
		break;

		case STATES.READY:
		{
			// Mouse input takes precedence; touch is read only when there is at least one touch.
			if( mouseDown )
			{
				Vector2 deltaMouse = new Vector2( Input.mousePosition.x, Input.mousePosition.y ) - lastTouchPos;
				deltaTouchPos += deltaMouse;
				lastTouchPos = Input.mousePosition;
			}
			else if( touchingDown && Input.touches.Length >= 1 )
			{
				Vector2 deltaMouse = Input.GetTouch(0).position - lastTouchPos;
				deltaTouchPos += deltaMouse;
				lastTouchPos = Input.GetTouch(0).position;
			}

			float spinDevider = 8f;

			// On release the wheel is launched. A drag speed under 10 is raised to at least 10
			// with the same sign, and zero counts as negative. A last step of 3 becomes 13, giving
			// a torque of 1300 to 1820; a tap with no drag gives -1000 to -1400.
			if( touchingDown == false )
			{
				float minSpin = 10f;

				if( lastSpinAngleSpeed > 0f && lastSpinAngleSpeed < minSpin )
					lastSpinAngleSpeed += minSpin;
				else if( lastSpinAngleSpeed <= 0f && lastSpinAngleSpeed > -minSpin )
					lastSpinAngleSpeed -= minSpin;

				float finalSpinAngleSpeed = UnityEngine.Random.Range( 100f, 140f ) * lastSpinAngleSpeed;

				float spinAngleSpeed = finalSpinAngleSpeed;

				spinSpeed = spinAngleSpeed;

				// The body must be non-kinematic for the torque to move it.
				rbody.isKinematic = false;
				rbody.AddTorque( new Vector3( 0f, 0f, spinAngleSpeed ) );

				SetState( STATES.SPINNING );

				deltaTouchPos = Vector2.zero;
			}

			// While the pointer is held, the kinematic wheel follows it, turning by the signed
			// difference between the previous and current pointer angles around the centre.
			if( touchingDown == true )
			{
				Vector3 worldPos = Camera.main.ScreenToWorldPoint( new Vector3( lastTouchPos.x, lastTouchPos.y, 0f ) );

				Vector3 touchVec = worldPos - transform.position;
				touchVec.z = 0f;

				float touchAngle = FindVecAngle( touchVec );

				float spinAngle = FindVecAngle( lastRealTouchVec ); 

				// The shortest turn, so a drag across the +180/-180 wrap on the left stays small.
				float angleDiff = Mathf.DeltaAngle( spinAngle, touchAngle );

				rbody.isKinematic = true;

				transform.eulerAngles = new Vector3( 0f, 0f, transform.eulerAngles.z + angleDiff );

				lastRealTouchVec = touchVec;

				if( angleDiff < 0f )
					spinDir = -1f;
				else
					spinDir = 1f;

				touchSpinLastAngle = touchAngle;

				// Keeps the last nonzero step, so pausing before release still launches with the
				// earlier speed and direction.
				if( angleDiff != 0f )
					lastSpinAngleSpeed = angleDiff;
			} 

			deltaTouchPos = Vector2.Lerp( deltaTouchPos, Vector2.zero, 0.1f );

			// Peg bumps during a drag pass spinSpeed, which is set only at launch and so comes
			// from the previous spin.
			for( int i = 0; i < slices.Length; i++ )
			{
				float dist = Vector2.Distance( slices[i].pegObj.transform.position, pegHitter.transform.position );

				if( dist < pegCloseDist )
				{
					pegHitter.PegBumped( spinSpeed, i );
				}
			}
		}
		break;

		case STATES.SPINNING:
		{
			float delay = 1f;
			// Hides the bank and cost displays once, one second into the spin.
			if( prevStateTime < delay && currentStateTime >= delay )
			{
				bankShowObj.gameObject.SetActive( false );

				costRoseTextTitle.gameObject.SetActive( false );
				costRoseArt.gameObject.SetActive( false );
			}

			// Records the slice whose peg is nearest the hitter on every step, so the value at
			// stop is the winning slice.
			int closestIndex = -1;
			float closest = 10000f;

			for( int i = 0; i < slices.Length; i++ )
			{
				float dist = Vector2.Distance( slices[i].pegObj.transform.position, pegHitter.transform.position );

				if( dist < pegCloseDist )
				{
					pegHitter.PegBumped( spinSpeed, i );
				}

				if( dist < closest )
				{
					closest = dist;
					closestIndex = i;
				}
			}

			if( closestIndex != -1 )
			{
				lastTouchedIndex = closestIndex;

				slices[closestIndex].WheelTouched();

				SetPrizeArt( (int)slices[closestIndex].GetPrizeType() );
			}

			// eulerAngles.z wraps between 0 and 360, so a step across 0, say from 359.95 to 0.02,
			// reads as about 359.9 and never looks stopped.
			float spinDiff = Mathf.Abs( transform.eulerAngles.z - lastSpinAngle );

			lastSpinAngle = transform.eulerAngles.z;

			// The time floor keeps the low-rotation first steps of a spin from ending it early.
			if( spinDiff < stoppedSpinDiff && currentStateTime > minSpinTime )
			{
				SetState( STATES.PRIZE_PREP );
			}
		}
		break;

		case STATES.PRIZE_PREP:
		{
			// For a prize, the bell repeats every 0.3 seconds until the award is given after 1
			// second.
			if( slices[lastTouchedIndex].GetPrizeType() != SpinSlice.PRIZE_TYPE.BLANK )
			{
				prizeSoundTimer += Time.deltaTime;

				if( prizeSoundTimer >= prizeSoundTimeMax )
				{
					GameController.staticGC.PlayAudioClip( GameController.staticGC.audioPrizeBell );

					prizeSoundTimer = 0f;
				}
			}

			if( currentStateTime > 1f )
				SetState( STATES.PRIZE_AWARD );
		}
		break;

		case STATES.PRIZE_AWARD:
		{
			// A blank moves on at the first step, while a prize waits 1.25 seconds. The next spin
			// is offered when a free spin is banked or the rose total covers the current price.
			if( slices[lastTouchedIndex].GetPrizeType() == SpinSlice.PRIZE_TYPE.BLANK || currentStateTime > 1.25f )
			{
				if( freeSpinCount > 0 || GameController.staticGC.GetRedRoseCountTotal() >= spinCostRoses )
				{
					SetState( STATES.WAIT_START );
				}
				else
				{
					SetState( STATES.NO_MONEY );

				}
			}
		}
		break;
		}
	}

	/// <summary>
	/// Mouse handling applies only on desktop and editor platforms; elsewhere these handlers do
	/// nothing, and OnTouchDown and OnTouchUp drive the same flags.
	/// </summary>
	public virtual void OnMouseDown()
	{
		if( Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer )
		{
			if( GameController.DebugLog )
				Debug.Log( "OnMouseDown " + name );

			touchingDown = true;

			mouseDown = true;

			deltaTouchPos = Vector2.zero;
			lastTouchPos = Input.mousePosition;

			// World vector from the wheel centre to the pointer, with z zeroed, which the first
			// READY step measures rotation from.
			lastRealTouchVec = Camera.main.ScreenToWorldPoint( new Vector3( lastTouchPos.x, lastTouchPos.y, 0f ) ) - transform.position;
			lastRealTouchVec.z = 0f;

			touchSpinLastAngle= FindVecAngle( lastRealTouchVec ); 
			// Cleared so a press without a drag launches at the minimum negative speed.
			lastSpinAngleSpeed = 0f;
		}
	}

	public virtual void OnMouseUp()
	{
		if( Application.platform == RuntimePlatform.OSXEditor ||
			Application.platform == RuntimePlatform.OSXPlayer ||
			Application.platform == RuntimePlatform.LinuxPlayer ||
			Application.platform == RuntimePlatform.WindowsEditor ||
			Application.platform == RuntimePlatform.WindowsPlayer )
		{
			touchingDown = false;

			mouseDown = false;
		}
	}

	public virtual void OnTouchDown()
	{
		if( GameController.DebugLog )
			Debug.Log( "OnTouchDown " + name );

		touchingDown = true;

		deltaTouchPos = Vector2.zero;
		// Only the first touch is tracked.
		lastTouchPos = Input.GetTouch(0).position;

		lastRealTouchVec = Camera.main.ScreenToWorldPoint( new Vector3( lastTouchPos.x, lastTouchPos.y, 0f ) ) - transform.position;
		lastRealTouchVec.z = 0f;

		touchSpinLastAngle= FindVecAngle( lastRealTouchVec ); 
		lastSpinAngleSpeed = 0f;
	}

	public virtual void OnTouchUp()
	{
		// Clears only touchingDown; mouseDown is managed by the mouse handlers.
		touchingDown = false;
	}
}
