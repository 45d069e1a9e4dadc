/*
 * Toggles the input-blocking panel and the scene-exit lock together.
 */
using UnityEngine;

public class NetworkConnection  {

    public static void HasNetHint(bool isHas)
    {
        UISceneManager.Instance.refuseInputPanel.SetActive(isHas);
        UISceneManager.refuseExitScene = isHas;
    }

}
