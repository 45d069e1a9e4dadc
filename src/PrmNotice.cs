/*
 * Promotion panel with no content logic: InitData chains to an empty InitPanel, FreshData does
 * nothing, and ShowPanel shows the panel at the origin or hides it one unit along z.
 */
using UnityEngine;
using MiniJSON;

public class PrmNotice : Promotion
{
    protected override void InitData()
    {

        HandleData();
    }

    private void HandleData()
    {
        InitPanel();
    }

    private void InitPanel()
    {

    }


    protected override void FreshData()
    {

    }



    public override void ShowPanel(bool isShow)
    {
        if (isShow)
        {
            transform.localPosition = Vector3.zero;
        }
        else
        {
            transform.localPosition = Vector3.forward;
        }
    }

}
