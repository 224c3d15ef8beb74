/*
 * Holds one private method that writes a test message to the Unity log.
 */
using UnityEngine;

public class SelletecPushNotifications
{
    private void Awake()
    {
        Debug.Log("Test");
    }
}
