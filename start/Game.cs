using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The host's part of the game: the project settings (layers and tags), the prefabs and scenes,
/// and the boot scene with the objects that live across scene loads.
/// </summary>
public static class Game
{
    static readonly string[] Layers = { "Player", "Protege", "Zombie", "Scene", "Breakable", "PlayerRange", "MainCamera" };

    /// <summary>Where the game keeps its PlayerPrefs file when the start is not told otherwise.</summary>
    public static string DefaultDataPath { get { return Path.Combine(AppContext.BaseDirectory, "PersistentData"); } }

    static void Settings(string dataPath)
    {
        Engine.Reset(dataPath);
        for (int i = 0; i < Layers.Length; i++) LayerMask.Add(8 + i, Layers[i]);
    }

    /// <summary>Builds the boot scene; the LoadPanel in it goes on to "Initialization0".</summary>
    public static void Boot(string dataPath)
    {
        Settings(dataPath);
        Gameplay.Register();
        Engine.RegisterScene("Boot", BuildBootScene);
        Engine.LoadScene("Boot");
    }

    static void BuildBootScene()
    {
        Gameplay.BuildDataManager();
        new GameObject("JavaInterface").AddComponent<Payment>();

        // The canvas is a hundredth of a world unit a pixel, as a camera canvas would be.
        RectTransform canvasRTF = Ui.Node("Canvas", null);
        canvasRTF.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        canvasRTF.sizeDelta = new Vector2(Screen.width, Screen.height);
        UIManager theUIManager = canvasRTF.gameObject.AddComponent<UIManager>();
        GameObject cameraObj = new GameObject("UICamera");
        cameraObj.layer = LayerMask.NameToLayer("UI");
        theUIManager.UICamera = cameraObj.AddComponent<Camera>();
        theUIManager.UICamera.orthographic = true;
        theUIManager.UICamera.orthographicSize = Screen.height / 2 * 0.01f;
        theUIManager.UICamera.depth = 1;
        cameraObj.transform.SetParent(canvasRTF, false);
        cameraObj.transform.localPosition = new Vector3(0, 0, -100);
        theUIManager.YellowNumSprites = Ui.Sprites("YellowNum", 10);
        theUIManager.RedNumSprites = Ui.Sprites("RedNum", 10);
        theUIManager.WhiteNumSprites = Ui.Sprites("WhiteNum", 10);

        Gameplay.BuildObjectBufferPanel(canvasRTF);
        GamePanels.Build(theUIManager, canvasRTF);
        MapPanels.Build(theUIManager, canvasRTF);
    }

    /// <summary>The SDK demo screen: the "Main Camera" object holding JoyUnitySdkDemo.</summary>
    public static void BootSdkDemo(string dataPath)
    {
        Settings(dataPath);
        Engine.RegisterScene("SdkDemo", () =>
        {
            GameObject cameraObj = new GameObject("Main Camera");
            cameraObj.tag = "MainCamera";
            cameraObj.AddComponent<Camera>();
            cameraObj.AddComponent<JoyUnitySdkDemo>();
        });
        Engine.LoadScene("SdkDemo");
    }
}
