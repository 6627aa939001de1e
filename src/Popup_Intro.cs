/*
 * Drives a paged intro whose dot indicator and left/right buttons follow the snap scroller's
 * current page. Init sizes the dots to PageCount and starts on page 0. OnScrollChange reads the
 * page from snap._currentPage, not from its argument. Closing the intro clears show_intro, saves
 * the profile, and starts a level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
public class Popup_Intro : PopupBase
{
    public DotGroup dotGroup;
    public HorizontalScrollSnap snap;
    public Button btn_left;
    public Button btn_right;

    public int PageCount = 4;

    public override void Init()
    {
        dotGroup.SetUp(PageCount);
        dotGroup.SetInd(0);
        UpdateBtns(0);
    }

    public void UpdateBtns(int ind)
    {
        if (ind == 0)
        {
            btn_left.interactable = false;
        }
        else
        {
            btn_left.interactable = true;
        }

        // The right button is disabled on the last page, index PageCount - 1.
        if (ind == PageCount -1 )
        {
            btn_right.interactable = false;
        }
        else
        {
            btn_right.interactable = true;
        }
    }

    
    public void OnScrollChange(int ind)
    {
        print("ind" + ind);
        dotGroup.SetInd(snap._currentPage);
        UpdateBtns(snap._currentPage);
    }


    public void OnCloseIntro()
    {
        OverallScript.self.profile.show_intro = false;
        OverallScript.self.profile.SaveGame();
        OverallScript.self.QuickStartLevel();
    }

}
