/*
 * Keeps the last message passed to TriggerOpenURL in the public Argument field.
 */
using UnityEngine;

public class Receiver : MonoBehaviour
{
    public string Argument;

    public void TriggerOpenURL(string message)
    {
        Argument = message;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
