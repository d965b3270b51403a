// The start: the host engine's part for one race, on the stand-in in stubs/.
using System;
using System.Drawing;
using UnityEngine;

public static class Race
{
    // The race scene as the engine loads it: objects, fields, then Awake and Start.
    public static timer Build()
    {
        // Clears the scene, pending coroutines and clock so Build can run again in the same
        // process; PlayerPrefs and static fields such as CarCheckpoint.currentLap are not reset.
        Engine.Unload();
        // Starts at 1 so that a later LoadLevel(0) shows up as a change in Main's output and in
        // the tests.
        Application.loadedLevel = 1;
        var truck = new GameObject("Truck");
        var t = truck.AddComponent<timer>();
        var c = truck.AddComponent<checkpoints>();
        // The board's TextMesh sits on a child of "CheckPoints", so it can only be reached through
        // GetComponentInChildren on the parent.
        new GameObject("Board") { parent = new GameObject("CheckPoints") }.AddComponent<TextMesh>();
        // Each public GUIText field of timer gets its own object named after the field, so
        // GameObject.Find("start") reaches the start text; only timeCounter and start begin
        // active.
        foreach (var f in typeof(timer).GetFields())
            if (f.FieldType == typeof(GUIText))
                f.SetValue(t, new GameObject(f.Name) { active = f.Name is "timeCounter" or "start" }.AddComponent<GUIText>());
        t.cp1 = Gate("cp1", "checkpoint");
        t.cp2 = Gate("cp2", "checkpoint");
        // With cp2 off, the first gate the truck can meaningfully pass is cp1.
        t.cp2.active = false;
        t.truck = truck;
        c.cp1 = t.cp1.transform;
        c.cp2 = t.cp2.transform;
        c.R1 = new GameObject("R1").transform;
        c.lapFinish = new GameObject("lapFinish");
        c.respawn = new GameObject("respawn button").AddComponent<GUITexture>();
        // A touch at (50, 50) lands on this button; one at (500, 500) misses it.
        c.respawn.screenRect = new RectangleF(0, 0, 100, 100);
        var respawn = Gate("respawn", "respawn").transform;
        // Position (40, 0, 12) and a 1.5 rad turn give the respawn a pose that differs from the
        // truck's default in both position and rotation.
        respawn.position = new Vector3 { x = 40, z = 12 };
        respawn.RotateAround(Vector3.up, 1.5f);
        // Awake reaches every component of the truck before Start does; a Start that returns an
        // IEnumerator becomes a coroutine through SendMessage.
        truck.SendMessage("Awake");
        truck.SendMessage("Start");
        return t;
    }

    static GameObject Gate(string name, string tag)
    {
        var gate = new GameObject(name) { tag = tag };
        gate.AddComponent<Collider>();
        return gate;
    }

    // The physics engine's part: the truck enters the gate.
    public static void Pass(GameObject gate) =>
        GameObject.Find("Truck").SendMessage("OnTriggerEnter", gate.GetComponentInChildren(typeof(Collider)));

    // Frames at 64 a second.
    public static void Run(float seconds)
    {
        // 1/64 is a power of two, so the clock sums exactly: Run(5) is 320 frames and ends on
        // exactly 5 s more, which lets callers compare times at whole and half seconds.
        for (int n = 0; n < seconds * 64; n++) Engine.Frame(1 / 64f);
    }

    // A touch at (at, at) for one frame.
    public static void Touch(TouchPhase phase, float at)
    {
        // The touch is cleared after its single frame so that later frames do not see it again.
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2 { x = at, y = at } } };
        Run(1 / 64f);
        Input.touches = new Touch[0];
    }

    public static void Main()
    {
        var t = Build();
        var board = (TextMesh)GameObject.Find("CheckPoints").GetComponentInChildren(typeof(TextMesh));
        Console.WriteLine("clock: " + t.timeCounter.text);
        // Runs one frame at a time to 5.5 s and prints the start text only when it changes.
        for (string shown = null; Time.timeSinceLevelLoad < 5.5f; Run(1 / 64f))
            if (t.start.text != shown) Console.WriteLine($"{Time.timeSinceLevelLoad} s: start text {shown = t.start.text}");
        Console.WriteLine("start text on screen: " + (GameObject.Find("start").GetComponentInChildren(typeof(GUIText)) != null));
        for (int n = 1; n <= 11; n++)
        {
            Run(5);
            // Whichever gate is active gets passed, one pass every 6.5 s.
            Pass(t.cp1.active ? t.cp1 : t.cp2);
            Run(1.5f);
            Console.WriteLine($"pass {n}: clock {t.timeCounter.text}, board {board.text}");
            if (n == 4)
            {
                // After pass 4 the truck reaches the respawn gate and then presses the button, so
                // the printed position should be the gate's (40, 0, 12).
                Pass(GameObject.Find("respawn"));
                Touch(TouchPhase.Stationary, 50);
                Console.WriteLine("truck after the respawn touch: " + t.transform.position);
            }
        }
        Console.WriteLine($"laps {t.lap1.text} {t.lap2.text} {t.lap3.text} {t.lap4.text} {t.lap5.text}, total {t.totalt.text}, best {t.bestt.text}");
        Run(2);
        Console.WriteLine("truck active: " + t.truck.active);
        Run(30);
        Console.WriteLine("level loaded: " + Application.loadedLevel);
        // The level load has emptied the scene, so this new truck carries only truckScript.
        var spin = new GameObject("Truck");
        spin.AddComponent<truckScript>();
        spin.SendMessage("Start");
        for (int n = 0; n < 2; n++)
        {
            Run(1);
            Console.WriteLine("truck rotation: " + spin.transform.rotation);
        }
    }
}
