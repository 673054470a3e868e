/*
 * Creates UI objects in code: every node gets a RectTransform, is placed on the "UI" layer and is
 * parented without keeping world position. Images take a blank sprite from a cache keyed by name,
 * so two calls with the same name share one Sprite object. Buttons are images with a Button
 * component and an optional "Text" child, and Digits builds rows of digit images for counters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builders for the UI content the scenes would hold: plain objects, images with blank placeholder
/// sprites, texts and buttons.
/// </summary>
public static class Ui
{
    static readonly Dictionary<string, Sprite> SpriteCache = new Dictionary<string, Sprite>();

    public static RectTransform Node(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.layer = LayerMask.NameToLayer("UI");
        // With worldPositionStays false, the node keeps its local values under the new parent. A
        // null parent leaves it at the root.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return (RectTransform)go.transform;
    }

    public static Image Image(string name, Transform parent, string sprite = null)
    {
        Image image = Node(name, parent).gameObject.AddComponent<Image>();
        // With no sprite name, the image uses a sprite named after the object itself. For example,
        // Image("Map", p) gets the sprite "Map".
        image.sprite = Sprite(sprite ?? name);
        return image;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text theText = Node(name, parent).gameObject.AddComponent<Text>();
        theText.text = text;
        return theText;
    }

    public static Button Button(string name, Transform parent, string label = null, string sprite = null)
    {
        Image image = Image(name, parent, sprite);
        Button button = image.gameObject.AddComponent<Button>();
        button.targetGraphic = image;
        // A null label gives a button with no text child at all, as the map's chapter and branch
        // buttons have.
        if (label != null) Text("Text", image.transform, label);
        return button;
    }

    /// <summary>An EventTrigger whose BeginDrag, Drag and EndDrag call the script's handlers.</summary>
    public static void Drag(GameObject obj, UnityAction<BaseEventData> beginDrag, UnityAction<BaseEventData> drag, UnityAction<BaseEventData> endDrag)
    {
        EventTrigger trigger = obj.AddComponent<EventTrigger>();
        EventTriggerType[] types = { EventTriggerType.BeginDrag, EventTriggerType.Drag, EventTriggerType.EndDrag };
        UnityAction<BaseEventData>[] calls = { beginDrag, drag, endDrag };
        for (int i = 0; i < types.Length; i++)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = types[i];
            entry.callback.AddListener(calls[i]);
            trigger.triggers.Add(entry);
        }
    }

    /// <summary>A blank placeholder sprite; the same name gives the same sprite.</summary>
    public static Sprite Sprite(string name)
    {
        // The first request creates and caches the sprite, and later requests with that name
        // return the same instance.
        if (!SpriteCache.TryGetValue(name, out Sprite sprite)) SpriteCache[name] = sprite = new Sprite { name = name };
        return sprite;
    }

    public static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = Sprite(prefix + i);
        return sprites;
    }

    /// <summary>
    /// Unlike Sprite, this is not cached: each call makes a new clip.
    /// </summary>
    public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>Digit images for UIManager.SetImageNumber; with cell each sits in a frame of its own.</summary>
    public static Image[] Digits(string name, Transform parent, int count, bool cell)
    {
        RectTransform theParent = Node(name, parent);
        Image[] images = new Image[count];
        for (int i = 0; i < count; i++)
            images[i] = Image("Num" + i, cell ? Image("Cell" + i, theParent, "NumCell").transform : theParent, "Num");
        return images;
    }
}
