/*
 * A persistent singleton that holds shared UI references. It counts pause requests so nested
 * pauses stack, and it draws numbers as rows of digit sprites in one of three colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {
    public static UIManager Self;
    public Camera UICamera;
    public Sprite[] YellowNumSprites;
    public Sprite[] RedNumSprites;
    public Sprite[] WhiteNumSprites;

    public GameObject JoystickObj;
    public SelectCapterPanel SelectCapterPanelScript;
    public GameObject GamePanelObj;
    public GameObject GameMenuPanelObj;
    public BagPanel BagPanelScript;
    public GameObject GameWinPanelObj;
    public GameObject DeadPanelObj;
    public GameObject CapterPanelObj;
    public WeaponUpPanel WeaponUpPanelScript;
    public LoadPanel LoadPanelScript;
    public TeachPanel TeachPanelScropt;
    public GameObject GiftPlaneObj;
    public GameObject AboutPlaneObj;

    /// <summary>
    /// Number of open pause requests; time stops only on the first request and restarts only when
    /// the count returns to zero.
    /// </summary>
    private int PauseNum;

    private void Awake() {
        DontDestroyOnLoad(gameObject);
        Self = this;
    }
    public void SetGamePause(bool isPause) {
        // Example: two panels pause and one unpauses, so PauseNum is 1 and the game stays paused.
        // On resume the joystick returns only if the game is not won, over or waiting.
        if (isPause) {
            if (PauseNum == 0) {
                Time.timeScale = 0;
                Self.JoystickObj.SetActive(false);
                DataManager.IsGamePause = true;
            }
            PauseNum++;
        }
        else {
            PauseNum--;
            if (PauseNum == 0) {
                Time.timeScale = 1;
                if (!DataManager.Self.IsGameWin && !DataManager.Self.IsGameOver && !DataManager.Self.IsWaitGame) {
                    Self.JoystickObj.SetActive(true);
                }
                DataManager.IsGamePause = false;
            }
        }
    }
    public void SetImageNumber(int number, Image[] images, NumSpriteTypeEnum numSpriteType, bool isCell, bool isShowZero) {
        // Digits are filled right to left, so the number is right aligned and digits beyond the
        // image count are dropped: 12345 in three images shows 345.
        int[] ImageNumbers = new int[images.Length];
        for (int i = ImageNumbers.Length - 1; i >= 0; i--) {
            ImageNumbers[i] = number % 10;
            number /= 10;
        }
        bool IsDigitShown = false;
        for (int i = 0; i < ImageNumbers.Length; i++) {
            // Leading zeros stay hidden until the first non-zero digit unless isShowZero is set;
            // 42 in four images hides the first two. A zero with isShowZero false hides every
            // image.
            if (ImageNumbers[i] > 0 || isShowZero || IsDigitShown) {
                IsDigitShown = true;
                images[i].sprite = GetnumberSprite(numSpriteType, ImageNumbers[i]);

                // isCell toggles each image's parent object instead of the image itself.
                if (isCell) {
                    images[i].transform.parent.gameObject.SetActive(true);
                }
                else {
                    images[i].gameObject.SetActive(true);
                }
            }
            else {
                if (isCell) {
                    images[i].transform.parent.gameObject.SetActive(false);
                }
                else {
                    images[i].gameObject.SetActive(false);
                }
            }
        }
    }
    private Sprite GetnumberSprite(NumSpriteTypeEnum numSpriteType, int i) {
        switch (numSpriteType) {
            case NumSpriteTypeEnum.Yellow:
                return YellowNumSprites[i];
            case NumSpriteTypeEnum.Red:
                return RedNumSprites[i];
            case NumSpriteTypeEnum.White:
                return WhiteNumSprites[i];
        }
        // Any other enum value falls back to the yellow set.
        return YellowNumSprites[i];
    }
}
