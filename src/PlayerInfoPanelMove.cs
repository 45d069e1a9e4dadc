/*
 * Slides the panel on its local x axis between showOffPosX and showOnPosX, and Awake snaps it to
 * whichever position matches isShowPanel. While the panel is shown, a press outside both click
 * areas closes it, and so does a mostly leftward swipe over ClickArea. ShowPanelBtnClickUp is the
 * one toggle. It also closes or opens chat when a ChatPanelManager is on the same object.
 */
using UnityEngine;

/// <summary>
/// 人物界面滑动管理
/// </summary>
public class PlayerInfoPanelMove : MonoBehaviour {
    public float moveSpeed = 0.4f;
    public float showOffPosX;
    public float showOnPosX;
    public bool isShowPanel;
    public tk2dSprite ClickArea;
    public tk2dSprite ClickArea2;
    void Awake()
    {
        if (isShowPanel)
        {
            transform.localPosition = new Vector3(showOnPosX, transform.localPosition.y, transform.localPosition.z);
        }
        else {
            transform.localPosition = new Vector3(showOffPosX, transform.localPosition.y, transform.localPosition.z);
        }

    }
    void Update()
    {
        
        if (Input.GetMouseButtonDown(0)&&isShowPanel) {
            Vector3 tempMousePos = Input.mousePosition;//获取点击的坐标  
            Vector3 myPos = Camera.main.ScreenToWorldPoint(tempMousePos);
            if (!CheckClickPos(myPos, ClickArea) && !CheckClickPos(myPos, ClickArea2))
            {
                ShowPanelBtnClickUp();
            }
        }
        #region 滑动
        // Swipe distance is the sum of per-frame touch deltas, counted only while the panel is
        // shown and the touch is over ClickArea.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                Vector2 startPos = Input.GetTouch(0).position;

                Vector2 touchPos = Camera.main.ScreenToWorldPoint(startPos);
                if (isShowPanel&&CheckClickPos(touchPos,ClickArea))
                {
                    SlipOffsetX += Input.GetTouch(0).deltaPosition.x;
                    SlipOffsetY += Input.GetTouch(0).deltaPosition.y;
                }
                
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Screen.width / 100 is integer division. On a 1080-pixel-wide screen the swipe
                // must end more than 10 pixels to the left, and its horizontal travel must exceed
                // its vertical travel.
                if (Mathf.Abs(SlipOffsetX) > Mathf.Abs(SlipOffsetY) && SlipOffsetX < -Screen.width / 100)
                {
                    ShowPanelBtnClickUp();
                }
                // Cleared at the end of every touch, so each swipe is measured on its own.
                SlipOffsetX = 0;
                SlipOffsetY = 0;
            }
        }
        #endregion
    }
    private float SlipOffsetX;
    private float SlipOffsetY;
    public void ShowPanelBtnClickUp()
    {
        isShowPanel = !isShowPanel;
        ShowPanel(isShowPanel);
        if (GetComponent<ChatPanelManager>()) { 
            if(!isShowPanel)
                QuickChatControl.instance.CloseQuickChatPanel();
            else
                ChatControl.instance.OpenPanel();
        }
    }
    void ShowPanel(bool isShow) {
        Vector3 showPos = new Vector3(showOffPosX, transform.localPosition.y, transform.localPosition.z);
        if (isShow) { showPos.x = showOnPosX; }
        // Killing any running tween first stops a quick re-toggle from fighting the previous
        // slide.
        DG.Tweening.DOTween.Kill(gameObject,false);
        Util_zh.DoTweenHandle(mITweenType.MoveTo, DG.Tweening.Ease.OutExpo, 0.4f, showPos, gameObject, true, 0);
    }
    //判断点击位置是否落在指定区域
    bool CheckClickPos(Vector3 ClickPoint,tk2dSprite LimitArea)
    {
        //根据转换后得到的坐标与物体坐标对比
        if (Mathf.Abs(LimitArea.transform.position.x - ClickPoint.x) < LimitArea.renderer.bounds.size.x / 2f)
        {
            //点击区域落在指定物体的范围之内
            if (Mathf.Abs(LimitArea.transform.position.y - ClickPoint.y) < LimitArea.renderer.bounds.size.y / 2f)
            {
                // The distance from the sprite's centre is compared with half its rendered bounds
                // on x and y only, using strict <, so a point exactly on an edge counts as
                // outside.
                return true;
            }
        }


        return false;
    }
}
