/*
 * Logs the message of each TEST_NOTIFICATION it receives while the component is enabled.
 */
using UnityEngine;


public class Observer : MonoBehaviour
{
    void OnEnable()
    {
        this.AddObserver(OnNotification, "TEST_NOTIFICATION");
    }
    void OnDisable()
    {
        this.RemoveObserver(OnNotification, "TEST_NOTIFICATION");
    }
    void OnNotification(object sender, System.EventArgs e)
    {
        // The cast throws unless e is a MessageEventArgs or null.
        Debuger.Log("Got it! " + ((MessageEventArgs)e).message);
    }

}
