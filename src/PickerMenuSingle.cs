/*
 * Builds and runs the single-player picker: the first call to StartNamesAndSilksSolo clones one
 * name selector and one silk selector from their hidden templates, puts both under one empty
 * parent object, then shifts and widens the silk group. Every call then chooses the first-time
 * guidance step from whether saved progress exists and resets the horse art. Update then bobs and
 * sways that horse around the menu's own position each frame. GoNext switches the menu off and
 * hands control to GameController to prepare the race.
 */
using UnityEngine;

public class PickerMenuSingle : PickerMenu {
    public HorsePlayer horsePlayerArt;

    /// <summary>
    /// Horse art sits 0.5 up and 0.5 toward the camera (negative z) from the menu; Update adds a
    /// small x wobble on top.
    /// </summary>
    Vector3 horseOfs = new Vector3(0,0.5f,-0.5f);

    public override void StartNamesAndSilksSolo(Vector3 startPos) {

        if (GameController.DebugLog) {
            Debug.Log("PickerMenuSingle StartNamesAndSilksSolo "+didInit);
        }

        // didInit guards the cloning so that entering the picker again reuses the same selectors
        // instead of adding more copies; the progress and horse setup below still run every time.
        if (!didInit) {
            didInit = true;
            // Namesandsilks/reel
            startPos.y = 3;
            // Templates are switched on before cloning so the clones start active, and switched
            // off again afterwards so only the clones stay visible.
            nameSelectCopy.gameObject.SetActive(true);
            silkSelectCopy.gameObject.SetActive(true);
            nameSelectMenuList = new NameSelectMenu[1];
            Vector3 namesAndSilksOfs = new Vector3(0,2,0);

            nameSelectCopy.gameObject.SetActive(true);
            for (int i = 0; i < nameSelectMenuList.Length; i++) {
                // Each clone is created at startPos (y forced to 3) and then moved to origPos,
                // startPos plus (0,2,0), e.g. y = 5.
                nameSelectMenuList[i] = GameObject.Instantiate(nameSelectCopy, startPos, Quaternion.identity);
                nameSelectMenuList[i].origPos = startPos+namesAndSilksOfs;
                nameSelectMenuList[i].gameObject.transform.position = nameSelectMenuList[i].origPos;
                nameSelectMenuList[i].StartName(i);
            }
            nameSelectCopy.gameObject.SetActive(false);
            SetNewNamePicks();
            
            silkSelectCopy.gameObject.SetActive(true);
            silkSelectMenuList = new SilkSelectMenu[1];
            for (int i = 0; i < silkSelectMenuList.Length; i++) {
                silkSelectMenuList[i] = GameObject.Instantiate(silkSelectCopy, startPos, Quaternion.identity);
                silkSelectMenuList[i].RandomizeSilkArrangement(6);
            }
            silkSelectCopy.gameObject.SetActive(false);
            SetNewSilkPicks();
            

            // parent name and silk objs
            parentPickerObjList = new GameObject[1];
            for (int i = 0; i < parentPickerObjList.Length; i++) {
                // All three arrays have length 1, so index i pairs the name selector and silk
                // selector with the same parent.
                parentPickerObjList[i] = GameObject.Instantiate(emptyObjCopy, startPos, Quaternion.identity);
                nameSelectMenuList[i].transform.parent = parentPickerObjList[i].transform;
                silkSelectMenuList[i].transform.parent = parentPickerObjList[i].transform;
            }

            // message about how to choose a silk color
            Vector3 silkColorOffset = new Vector3(1.5f, -1.5f,0);
            int goWideIndex = 0;// The price tags are mucking with how we can move the silk select over
            // Slot 0's silk group is moved by (1.5, -1.5, 0) from where it was cloned, before
            // SetWide is called on that menu.
            silkSelectMenuList[goWideIndex].silkGroupObj.transform.position = silkSelectMenuList[goWideIndex].silkGroupObj.transform.position + silkColorOffset;
            silkSelectMenuList[goWideIndex].SetWide();
        }

        // With no saved progress the first-time guidance starts at NEXT_NAME, otherwise it is
        // NONE; SetFirstTimeProgressShine then applies that choice.
        if (!SaveLoadObj.ProgressExists()) {
            firstTimeProgress = FIRST_TIME_PROGRESS.NEXT_NAME;
        }
        else {
            firstTimeProgress = FIRST_TIME_PROGRESS.NONE;
        }
        SetFirstTimeProgressShine();

        // Horsey player setup
        horsePlayerArt.SetPlayerNum(0);
        horsePlayerArt.SetFirstGoal(null);
        horsePlayerArt.ToggleHoofArrows(false);
        // This 89-degree roll only lasts until the next Update, which sets the roll to 90 plus the
        // sway.
        horsePlayerArt.gameObject.transform.eulerAngles = new Vector3(0,0,89);
    }

    public override void GoNext() {
        // The state goes to OFF first, then GameController.PrepareRace is called.
        SetState(STATE.OFF);
        GameController.staticGC.PrepareRace();
    }

    public override void Update() {
        base.Update();

        currentStateTime += Time.deltaTime;
        // x wobble is 0.1*sin(4t), about a 1.57 s cycle; roll sway is 10*sin(1.3t) degrees, about
        // a 4.8 s cycle. At t = 0.39 s the wobble is 0.1 and the roll about 95 degrees.
        float currentSin = 0.1f*Mathf.Sin(4*currentStateTime);
        float angleSin = 10*Mathf.Sin(1.3f*currentStateTime);
        horsePlayerArt.transform.position = this.transform.position + horseOfs + new Vector3(currentSin,0,0);
        horsePlayerArt.transform.eulerAngles = new Vector3(0,0,angleSin+90);
    }
}
