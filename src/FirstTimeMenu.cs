/*
 * Shows a fixed set of help pages one at a time, with a page counter and next and previous buttons
 * handled in ProcessButtonDown. Going past the last page leaves the menu, through the back button
 * when one is set, or else by logging tutorial completion and opening the picker.
 */
using UnityEngine;

//  Paged help menu shown the first time.
public class FirstTimeMenu : MenuBase {
    public GameObject[] pageObjs = new GameObject[3];
    int pageIndex;

    public TextMesh pageNumText;

    public ButtonBase nextButton;
    public ButtonBase prevButton;
    public BackButton backButton;

    public override void TurnOn()
    {
        base.TurnOn();

        //  The first page.
        SetPage(0);
    }

    /// <summary>
    /// Only the chosen page is active; the counter is one-based, so page 0 of 3 reads 1 of 3, and
    /// the previous button is hidden on the first page.
    /// </summary>
    void SetPage(int newPage)
    {
        pageIndex = newPage;

        for (int objIter = 0; objIter < pageObjs.Length; objIter++)
        {
            pageObjs[objIter].gameObject.SetActive(objIter == pageIndex);
        }

        pageNumText.text = (pageIndex + 1) + " of " + pageObjs.Length;

        prevButton.gameObject.SetActive(pageIndex != 0);
    }

    public override bool ProcessButtonDown(ButtonBase.BUTTONS buttonIndex, ButtonBase buttonDown)
    {
        if (GameController.DebugLog)
        {
            Debug.Log(name + " process button down " + buttonIndex);
        }

        switch (buttonIndex)
        {
            case ButtonBase.BUTTONS.PREVIOUS:
                GameController.staticGC.PlayButtonSound();
                int prevIndex = pageIndex - 1;
                if (prevIndex >= 0)
                {
                    SetPage(prevIndex);
                }
                return true;

            case ButtonBase.BUTTONS.NEXT:
                GameController.staticGC.PlayButtonSound();
                int nextIndex = pageIndex + 1;
                if (nextIndex < pageObjs.Length)
                {
                    SetPage(nextIndex);
                }
                else
                {
                    //  Should go back to the main menu.
                    if (backButton != null)
                    {
                        backButton.ActivateButton();
                    }
                    else
                    {
                        // nextIndex equals the page count here, so with 3 pages the value 3 is
                        // logged.
                        GameController.staticGC.LogTutorialCompleteEvent(nextIndex);
                        GameController.staticGC.PreparePicker();
                    }
                }
                return true;
        }

        // Buttons other than PREVIOUS and NEXT are not handled, so false is returned.
        return false;
    }
}
