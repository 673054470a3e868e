/*
 * Game-over dialog offering three choices: a paid revive, opening the bag, or giving up and
 * returning to chapter selection. Enabling the dialog pauses the game through UIManager and
 * disabling it unpauses.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class DeadPanel : MonoBehaviour
{
    public Button ReviveBtn;
    public Button BagBtn;
    public Button GiveUpBtn;
    
    void OnEnable()
    {
        UIManager.Self.SetGamePause(true);
        // The bag is offered only from chapter index 1 onward, so it stays hidden on chapter 0.
        if (DataManager.Self.SaveMainCapterI >= 1)
        {
            BagBtn.gameObject.SetActive(true);
        }
        else
        {
            BagBtn.gameObject.SetActive(false);
        }
      
    }

    void Start()
    {
        ReviveBtn.onClick.AddListener(SetRevive);
        BagBtn.onClick.AddListener(SetBag);
        GiveUpBtn.onClick.AddListener(SetGiveUp);
    }
    /// <summary>
    /// The level is deactivated and the pools are reset before the load panel and scene load start.
    /// This panel stays active until the load finishes, because the coroutine runs on this object;
    /// the chapter map opens after the load.
    /// </summary>
    void SetGiveUp()
    {
        DataManager.CurChapterManagerScript.gameObject.SetActive(false);
        ObjectBuffer.Self.SetInitialise();
        UIManager.Self.LoadPanelScript.gameObject.SetActive(true);
        StartCoroutine(LoadSelectCapterScene());
        UIManager.Self.GamePanelObj.SetActive(false);
    }
    IEnumerator LoadSelectCapterScene()
    {
        // Yielding the Coroutine returned by StartCoroutine resumes this routine only after
        // LoadScene has finished.
        Coroutine LoadCoroutine=StartCoroutine(UIManager.Self.LoadPanelScript.LoadScene("SelectCapter"));
        yield return LoadCoroutine;
        gameObject.SetActive(false);
        UIManager.Self.SelectCapterPanelScript.gameObject.SetActive(true);
    }
    void SetRevive()
    {
        Payment.Self.SetBuy(1, PayRevive, 0); 
    }
    /// <summary>
    /// On success, clears the game-over flag and revives the player, and also the protected
    /// character in Protect chapters. Deactivating the dialog then unpauses through OnDisable. On
    /// failure the dialog stays open.
    /// </summary>
    void PayRevive(PayFunctionParameterClass payFunctionParameterClass)
    {
        if (payFunctionParameterClass.IsPay)
        {
            DataManager.Self.IsGameOver = false;
            Player.Self.SetRevive();
           
            if (DataManager.CurChapterTargetType == ChapterTargetTypeEnum.Protect)
            {
                Protege.Self.SetRevive();
            }
            gameObject.SetActive(false);
        }
    }


    void OnDisable()
    {
        UIManager.Self.SetGamePause(false);
      
       
        

    }

    /// <summary>
    /// The bag opens over this dialog, which stays active.
    /// </summary>
    void SetBag()
    {
        UIManager.Self.BagPanelScript.gameObject.SetActive(true);
    }
}
