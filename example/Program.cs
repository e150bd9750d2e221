// The start: it does the engine's part and no more. It builds what a scene would hold (the game's
// managers from their real classes, one Doll target and one player arrow), fires the arrow at the
// target with Arrow.Fire and runs the engine stand-in until the arrow lands.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        UIStatusView status = Scene.Managers();
        GameObject ring = Scene.Target("8", "Doll", new Vector3(0, 0, 50));
        Arrow arrow = Scene.Arrow(null);
        Host.Frame();
        arrow.Fire(ring.transform.position);
        for (int i = 0; i < 600 && arrow._isFiring; i++)
        {
            Host.Frame();
        }
        Console.WriteLine("Hit " + ring.tag + " " + ring.name + ": score " + GameManager.Instance.ThisNowScore + ", arrows left " + status.ArrowCount);
    }
}

/// <summary>Builds objects as the game's scenes and prefabs lay them out.</summary>
public static class Scene
{
    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>The in-game view and the player's side, and GameManager woken.</summary>
    public static UIStatusView Managers()
    {
        var controller = new GameObject("ArrowController").AddComponent<ArrowController>();
        controller.ArrowPool = new GameObject("ArrowPool");
        controller.CharactorCamera = new GameObject("CharactorCamera").AddComponent<Camera>();
        return new GameObject("UIStatusView").AddComponent<UIStatusView>();
    }

    /// <summary>A target root with a trigger box two levels under it, named and tagged; returns the box.</summary>
    public static GameObject Target(string name, string tag, Vector3 position)
    {
        var root = new GameObject("Target");
        root.transform.position = position;
        GameObject box = Child(Child(root, "Board"), name);
        box.tag = tag;
        box.AddComponent<NameData>().NAME = name;
        BoxCollider collider = box.AddComponent<BoxCollider>();
        collider.isTrigger = true;
        collider.size = new Vector3(2, 2, 0.2f);
        return box;
    }

    /// <summary>A player arrow laid out as Arrow.cs looks it up; built inactive, then activated unless asked not to.</summary>
    public static Arrow Arrow(Transform parent, bool activate = true)
    {
        var go = new GameObject("Arrow");
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        Child(Child(go, "LocalArrow"), "Item");
        go.transform.Find("LocalArrow").gameObject.AddComponent<Animation>();
        Child(go, "Camera");
        Child(go, "Camera1");
        Child(go, "射击烟尘").AddComponent<ParticleSystem>();
        Child(go, "射击金属").AddComponent<ParticleSystem>();
        GameObject item = Child(go, "item");
        Child(item, "Effect").AddComponent<ParticleSystem>();
        Arrow arrow = go.AddComponent<Arrow>();
        arrow.item = item.transform;
        arrow.Trail = Child(go, "Trail").AddComponent<TrailRenderer>();
        arrow.FlameEffects = Child(go, "Flame").AddComponent<ParticleSystem>();
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 1);
        go.SetActive(activate);
        return arrow;
    }
}
