using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadPanel : MonoBehaviour
{
    //数据脚本 //Data script
    public DataManager DataManagerScript;
    //显示的主页面进度 //Home page progress displayed
    public RectTransform ProgressRTF;
    //提示文本 //Tips text
    public Text TipText;
    //提示内容 //Tips contents
    [TextArea(1, 3)]
    public string[] TipStrings;
    /// <summary>
    /// The full bar size read in Awake; the bar shows progress by scaling its width from 0 to this
    /// width.
    /// </summary>
    private Vector2 MaxProgressV2;

    private void Awake()
    {
        MaxProgressV2 = ProgressRTF.sizeDelta;
    }


    private void OnEnable()
    {
        //打开读取界面停止播放背景音乐 //Open the read interface to stop playing background music
        DataManagerScript.SetStopBgAC();

        // The bar is reset to zero width on each enable because the panel is reused for every
        // load.
        Vector2 tempV2 = MaxProgressV2;
        tempV2.x = 0;
        ProgressRTF.sizeDelta = tempV2;

        //随机提示 //Random tips
        TipText.text = "Tips: " + TipStrings[Random.Range(0, TipStrings.Length)];
    }

    // Use this for initialization
    void Start()
    {
        //读取游戏加载界面 //Read the game loading interface
        StartCoroutine(LoadScene("Initialization0"));

        //打开应用广告
        Payment.Self.SetStartAD();
    }

    /// <summary>
    /// 异步读取新场景 //Asynchronous to read the new scene
    /// </summary>
    public IEnumerator LoadScene(string SceneName)
    {
        float DisplayProgress = 0;//正在显示的进度 //The progress is displayed

        float ToProgress = 0;

        // Waits one frame so the reset bar and tip are drawn before loading starts.
        yield return new WaitForEndOfFrame();
        AsyncOperation SceneAsyncOperation = Application.LoadLevelAsync(SceneName);
        while (!SceneAsyncOperation.isDone)
        {
            ToProgress = SceneAsyncOperation.progress;
            while (DisplayProgress < ToProgress)
            {
                // Display moves by 0.01 per frame, so filling the whole bar takes at least 100
                // frames.
                DisplayProgress += 0.01f;
                SetProgress(DisplayProgress);
                yield return new WaitForEndOfFrame();
            }
            // The bar has caught up with the load: wait a frame for it to move on.
            yield return new WaitForEndOfFrame();
        }

        // The bar is finished to 100% before the panel hides itself.
        ToProgress = 1;
        while (DisplayProgress < ToProgress)
        {
            DisplayProgress += 0.01f;
            SetProgress(DisplayProgress);
            yield return new WaitForEndOfFrame();
        }
        //以下为共同部分
        if (SceneName == "Initialization0")
        {
            //选关界面
            while (AllChapterManager.Self == null)
                yield return new WaitForEndOfFrame();
            UIManager.Self.SelectCapterPanelScript.gameObject.SetActive(true);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置进度条进度
    /// </summary>
    private void SetProgress(float progress)
    {
        Vector2 tempV2 = MaxProgressV2;
        tempV2.x = progress * MaxProgressV2.x;
        ProgressRTF.sizeDelta = tempV2;
    }
}
