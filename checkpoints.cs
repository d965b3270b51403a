/*
 * Counts a truck's laps and keeps its respawn point. Start finds the truck and lap board by name
 * and makes R1 the respawn point. Update teleports the truck there while a touch rests on the
 * respawn texture. Trigger entries move that point, alternate two checkpoints and refresh the lap
 * text.
 */
using UnityEngine;

[System.Serializable()]
public class checkpoints : MonoBehaviour
{
    [System.NonSerialized()]
    public static Transform playerTransform;


    private GameObject lapBoard;
    private GameObject truck;
    public Transform cp1;
    public Transform cp2;
    public Transform R1;
    public GameObject lapFinish;
    public GUITexture respawn;
    /// <summary>
    /// Refers to the same Transform as R1, so changing it moves R1 itself.
    /// </summary>
    private Transform lastCheckPoint;

    public virtual void Start()
    {
        playerTransform = GameObject.Find("Truck").transform;
        if (playerTransform == GameObject.Find("Truck").transform)
            print("done");
        lapBoard = GameObject.Find("CheckPoints");
        truck = GameObject.Find("Truck");
        lastCheckPoint = R1;
        CarCheckpoint.currentLap = 1;
    }

    public virtual void Update()
    {
        {
            var touches = Input.touches;
            int i = 0;
            int length = touches.Length;
            while (i < length)
            {
                Touch touch = touches[i];
                // Fires every frame the touch stays still, so holding keeps snapping the truck
                // back.
                if (touch.phase == TouchPhase.Stationary && respawn.HitTest(touch.position))
                {
                    truck.transform.position = lastCheckPoint.position;
                    truck.transform.rotation = lastCheckPoint.rotation;
                }
                i++;
            }
        }
    }

    public virtual System.Collections.IEnumerator OnTriggerEnter(Collider other)
    {
        if (other.tag == "respawn")
        {
            // Copies the trigger's pose into R1 rather than swapping the reference.
            lastCheckPoint.position = other.transform.position;
            lastCheckPoint.rotation = other.transform.rotation;
            print("doneeeeeee");
        }
        print("done");
        // Only cp1 adds a lap, and cp2 re-arms it, so each circuit counts once.
        if (cp1.active && other.tag == "checkpoint")
        {
            CarCheckpoint.currentLap += 1;
            cp1.active = false;
            cp2.active = true;
            // Also delays the board update below by one second.
            yield return new WaitForSeconds(1f);
            lapFinish.active = false;
            print("ok");
        }
        else
        {
            if (cp2.active && other.tag == "checkpoint")
            {
                cp1.active = true;
                cp2.active = false;
                yield return new WaitForSeconds(1f);
                lapFinish.active = true;
            }
        }
        ((TextMesh)lapBoard.GetComponentInChildren(typeof(TextMesh))).text = "LAP " + CarCheckpoint.currentLap;
        print("ok");
        // Starting from 1, the fifth counted lap reaches 6.
        if (CarCheckpoint.currentLap == 6)
            ((TextMesh)lapBoard.GetComponentInChildren(typeof(TextMesh))).text = "FINISH";
    }
}
