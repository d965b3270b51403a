/*
 * Keeps the current lap in one static field shared by all instances.
 */
using UnityEngine;

public class CarCheckpoint : MonoBehaviour
{
    public static int currentLap;
}
