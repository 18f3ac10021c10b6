/*
 * Turns the object to a random yaw from 0 to 360 degrees once, on Start.
 */
using UnityEngine;

public class AutoRandomRotate : MonoBehaviour
{
    private void Start()
    {
        transform.rotation = Quaternion.Euler(new Vector3(0f, GameRender.instance.xxHash.Range(0f, 360f), 0f));
    }
}
