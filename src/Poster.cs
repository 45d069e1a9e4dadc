/*
 * Posts one TEST_NOTIFICATION carrying "Hello World!" when the component starts.
 */
using UnityEngine;

public class Poster : MonoBehaviour
{

    void Start()
    {
        this.PostNotification("TEST_NOTIFICATION", new MessageEventArgs("Hello World!"));
    }

    void Update()
    {

    }
}
