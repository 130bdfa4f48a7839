/*
 * Race HUD that is hidden at Start and shown by TurnOn. Each frame it redraws the distance readout
 * from the game controller's race distance and follows the 2D camera. On the first TurnOn only, it
 * moves itself for aspect ratio and platform and stores that position in posOffset, and Update
 * places the HUD at the camera position plus this offset. Reset hides the HUD, the distance text
 * and the powerup menu again.
 */
using UnityEngine;

public class RaceHUD : RaceHUDBase
{
    //texts
    public SecondsTimeText timeTextObj;

    public RaceDistText distTextObj;
        

    public TextMesh redRoseText;
    public TextMesh goldRoseText;

    public TextMesh rankText;

    public PowerupHudMenu powerupHudMenu;

    Vector3 posOffset = new Vector3();
    
    public BankShowObj bankShowObj;
    public BankShowObj bankShowObjGold;

    public TextMesh staminaText;
    public GameObject staminaBack;
    /// <summary>
    /// One icon per stamina step, sized by HorsePlayer.staminaMax, of which SetStamina leaves
    /// exactly one active.
    /// </summary>
    public GameObject[] staminaHorse = new GameObject[HorsePlayer.staminaMax];

    bool didInit;

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public override void TurnOn()
    {
        gameObject.SetActive(true);

        distTextObj.gameObject.SetActive(true);

        if (!didInit)
        {
            didInit = true;

            bool iPhone5AspectRatio = GameController.staticGC.iPhone5AspectRatio();

            bool iPadAspectRatio = GameController.staticGC.iPadAspectRatio();
            if (iPadAspectRatio == false)
            {
                // Layouts that are not iPad shift the HUD 0.5 units left.
                transform.position = transform.position - new Vector3(0.5f, 0.0f, 0.0f);
            }

            if (Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsEditor
                || Application.platform == RuntimePlatform.OSXPlayer)
            {
                //offset right
                transform.position = transform.position + new Vector3(3.0f, 0.0f, 0.0f);
            }

            // posOffset is taken after both shifts, so the shifts carry over as an offset from the
            // camera.
            posOffset = transform.position;

            if (GameController.staticGC.takeScreenShots)
            {
                // Pushes the HUD 10 units deeper in z while screenshots are being taken; Update
                // uses this z as an absolute depth.
                posOffset.z += 10.0f;            
            }
        }

        

        powerupHudMenu.TurnOn();

        bankShowObj.SnapTo();
        bankShowObjGold.SnapTo();
        
    }

    public override void SetStamina(int newStamina)
    {
        // Shows the remaining count (staminaMax minus newStamina), and newStamina must be a valid
        // index into staminaHorse.
        staminaText.text = "" + (HorsePlayer.staminaMax - newStamina);

        for (int i = 0; i < staminaHorse.Length; i++)
        {
            staminaHorse[i].gameObject.SetActive(false);
        }
        staminaHorse[newStamina].gameObject.SetActive(true);
    }

    public override void RaceStartReal()
    {
        powerupHudMenu.TurnOnPowerupTutorials();
    }

    public override void Reset()
    {
        gameObject.SetActive(false);

        distTextObj.gameObject.SetActive(false);

        powerupHudMenu.TurnOff();
    }

    // Update is called once per frame
    void Update()
    {
        distTextObj.PrepDistForDraw(GameController.staticGC.raceRunDist);

        // Only x and y follow the camera; z stays fixed at posOffset.z.
        transform.position = new Vector3(GameController.staticGC.camera2D.transform.position.x + posOffset.x,
            GameController.staticGC.camera2D.transform.position.y + posOffset.y,
            posOffset.z);
    }
}
