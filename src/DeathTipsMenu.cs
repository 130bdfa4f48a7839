/*
 * Shows one death tip page at a time after a race, with pageIndex tracking which page comes next.
 * FindFirstTip picks the first tip whose saved flag is 0, CanShowTip reports whether that index
 * has a page, and TurnOn displays it. While active, the menu follows the camera and, over the
 * first second, slides the top and bottom backing pieces and the page into place. The back button
 * appears only once the slide ends. Pressing it advances pageIndex, closes the menu and tells the
 * GameController to finish the race.
 */
using UnityEngine;

public class DeathTipsMenu : MenuBase
{
	enum TIP_TYPE {HOLD_FOR_STRAIGHT, TAP_TO_TURN, USE_POWERUPS, SPEND_GOLD, MISS_GOLD_USE_FREEZE, FINISH_GOES_SLOWLY};
	public static int tipMax = 7;
	
	public GameObject[] pageObjs = new GameObject[tipMax];
	public bool[] pageShown = new bool[tipMax];
	
	private float slideInTime = 0.0f;
	private float slideOfs = 15f;
	private float slideInTimeMax = 1f;
	private Vector3 backTopOfs = new Vector3(0, 12.9f, 1f);
	private Vector3 backBotOfs = new Vector3(0, -12.9f, 1f);
	
	public GameObject topBack;
	public GameObject midBack;
	public GameObject botBack;
	
	private int pageIndex = 0;
	public TextMesh pageNumText;
	private TIP_TYPE tipType;
	public ButtonBase backButton;
	

	Vector3 posOffset = new Vector3(0,0,-7.5f);
	
	public override void TurnOn()
	{
		base.TurnOn();
		SetPage(this.pageIndex);
		GameController.staticGC.PlayAudioClip(GameController.staticGC.audioBongHit);
		this.backButton.gameObject.SetActive(false);
		SetBackPos(1f);
	}
	
	void SetBackPos(float lerp)
	{
		// At lerp 1 the top piece sits slideOfs (15) units along a rotated x axis from its rest
		// spot, and the bottom piece sits the same distance the other way; at 0 both rest at their
		// fixed offsets.
		Vector3 markOfsTop = Quaternion.Euler(0,0,topBack.transform.eulerAngles.z)*new Vector3(lerp*slideOfs, 0, 0);
		topBack.transform.position = transform.position + backTopOfs + markOfsTop;
		
		Vector3 markOfsBot = Quaternion.Euler(0,0,topBack.transform.eulerAngles.z)*new Vector3(lerp*slideOfs, 0, 0);
		botBack.transform.position = transform.position + backBotOfs - markOfsBot;
		
		// The page starts slideOfs units below the menu's centre and rises to it as lerp reaches
		// 0.
		pageObjs[pageIndex].transform.position = transform.position + new Vector3(0, -this.slideOfs*lerp,0);
	}
	
	public void ResetAll()
	{
		for (int i=0; i<SaveLoadObj.savedGame.gameData.deathTipsShown.Length; i++){
			SaveLoadObj.savedGame.gameData.deathTipsShown[i] = 0;
			pageShown[i] = false;
		}
		this.pageIndex = 0;
	}
	
	public void FindFirstTip()
	{
		// Starting at the array length means that when no saved entry is 0, the index ends up past
		// the last saved entry.
		this.pageIndex = SaveLoadObj.savedGame.gameData.deathTipsShown.Length;
		for (int i=0; i<SaveLoadObj.savedGame.gameData.deathTipsShown.Length; i++){
			if (SaveLoadObj.savedGame.gameData.deathTipsShown[i] == 0){
				this.pageIndex = i;
				break;
			}
		}
	}
	
	public bool CanShowTip()
	{
		return this.pageIndex<this.pageObjs.Length;
	}
	
	void SetPage(int newPage)
	{
		this.pageIndex = newPage;
		for (int i=0; i<pageObjs.Length; i++){
			this.pageObjs[i].gameObject.SetActive(i==pageIndex);
		}
		this.pageNumText.text = (pageIndex+1) + " of " + pageObjs.Length;
		// Only the in-memory flag is set here; this method leaves the saved deathTipsShown entry
		// untouched.
		this.pageShown[pageIndex] = true;
	}
	
	
	public override void Update()
	{
		base.Update();
		float lastTime = currentStateTime;
		currentStateTime += Time.deltaTime;
		switch (currentState){
		case STATE.ACTIVE:
			transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x, 
				                                 GameController.staticGC.camera2D.transform.position.y + posOffset.y,
				                                 			posOffset.z);
			if (currentStateTime<slideInTimeMax){
				// slideLerp falls from 1 to 0 over slideInTimeMax; at 0.25 s it is 0.75, so the
				// pieces are still 11.25 units out.
				float slideLerp = 1f-(currentStateTime/slideInTimeMax);
				SetBackPos(slideLerp);
			}else{
				SetBackPos(0);
			}
			
			// Comparing the time before and after this frame's step turns the back button on once,
			// on the frame the slide finishes.
			if (lastTime<slideInTimeMax && currentStateTime>=slideInTimeMax){
				this.backButton.gameObject.SetActive(true);
			}
			break;
		}
	}

	
	public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
	{
		if (GameController.DebugLog){
			Debug.Log(name + " process button down " + buttonIndex);
		}
		
		switch (buttonIndex){
		case ButtonBase.BUTTONS.BACK_MENU:
			this.pageIndex++;
			TurnOff();
			GameController.staticGC.RaceEndAfterDeathTips();
			break;
		}
		return false;
	}
}
