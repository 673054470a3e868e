using UnityEngine;
using UnityEngine.UI;

public class SelectCapterMenu : MonoBehaviour
{
    #region 按钮

    //关于按钮 //About button
    public Button AboutBtn;
    //更多游戏按钮 //More games button
    public Button MoreGameBtn;
    //背景音乐按钮 //Background music button
    public Button BgAudioBtn;
    //音效音乐按钮 //Sound of music buttons
    public Button EffectAudioBtn;
    //退出按钮 //Exit button
    public Button ExitBtn;
    //背景音乐变为开按钮 //Background music becomes open button
    public GameObject BgAudioToOnObj;
    //背景音乐变为关按钮 //Background music becomes the Closed button
    public GameObject BgAudioToOffObj;
    //音效音乐变为开按钮 //Music and sound effects turned to open button
    public GameObject EffectAudioToOnObj;
    //音效音乐变为关按钮 //Music and sound effects to become the Closed button
    public GameObject EffectAudioToOffObj;
    #endregion
    //背景音乐当前状态 //Background music current state
    private bool IsBgAudio = true;
    //音效音乐当前状态 //Music and sound effects current state
    private bool IsEffectAudio = true;

    void Start()
    {
        //更多游戏
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Payment.Self.GetIsMoreGame())
                MoreGameBtn.gameObject.SetActive(true);
            else
                MoreGameBtn.gameObject.SetActive(false);
        }

        //背景音乐按钮
        BgAudioBtn.onClick.AddListener(SetBgAudio);
        //音效音乐按钮
        EffectAudioBtn.onClick.AddListener(SetEffectAudio);
        //关于
        AboutBtn.onClick.AddListener(SetAbout);
        //游戏推荐
        MoreGameBtn.onClick.AddListener(SetMoreGame);
        //退出游戏
        ExitBtn.onClick.AddListener(SetExitGame);
    }

    /// <summary>
    /// The icons are polled each frame so they also follow changes to the audio flags made
    /// elsewhere.
    /// </summary>
    private void Update()
    {
        //背景音乐状态变化
        if (IsBgAudio != DataManager.Self.IsBgAS)
        {
            IsBgAudio = DataManager.Self.IsBgAS;
            if (IsBgAudio)
            {
                // The icon shows the action a tap would perform: when sound is on, the "turn off"
                // icon is visible.
                BgAudioToOnObj.SetActive(false);
                BgAudioToOffObj.SetActive(true);
            }
            else
            {
                BgAudioToOnObj.SetActive(true);
                BgAudioToOffObj.SetActive(false);
            }
        }
        if (IsEffectAudio != DataManager.Self.IsEffectAS)
        {
            IsEffectAudio = DataManager.Self.IsEffectAS;
            if (IsEffectAudio)
            {
                EffectAudioToOnObj.SetActive(false);
                EffectAudioToOffObj.SetActive(true);
            }
            else
            {
                EffectAudioToOnObj.SetActive(true);
                EffectAudioToOffObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 背景音乐开关按钮
    /// </summary>
    private void SetBgAudio()
    {
        // The flag and the volume are changed together; Update then swaps the icon on the next
        // frame.
        if (DataManager.Self.IsBgAS)
        {
            DataManager.Self.IsBgAS = false;
            DataManager.Self.SetBgASVolume(0f);
        }
        else
        {
            DataManager.Self.IsBgAS = true;
            DataManager.Self.SetBgASVolume(1f);
        }
    }

    /// <summary>
    /// 音效音乐开关按钮
    /// </summary>
    private void SetEffectAudio()
    {
        if (DataManager.Self.IsEffectAS)
        {
            DataManager.Self.IsEffectAS = false;
            DataManager.Self.SetEffectASVolume(0f);
        }
        else
        {
            DataManager.Self.IsEffectAS = true;
            DataManager.Self.SetEffectASVolume(1f);
        }
    }

    //进入关于界面
    private void SetAbout()
    {
        UIManager.Self.AboutPlaneObj.SetActive(true);    
    }

    //更多游戏
    private void SetMoreGame()
    {
        Payment.Self.SetMoreGame();
    }

    #region 退出游戏
    private void SetExitGame()
    {
        Payment.Self.SetExitGame();
    }
    #endregion
}
