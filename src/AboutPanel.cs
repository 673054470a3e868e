using UnityEngine;
using UnityEngine.UI;

public class AboutPanel : MonoBehaviour
{

    public Text AboutText;
    public Button ReturnBtn;

    void Start()
    {
        ReturnBtn.onClick.AddListener(SetRenturn);

        // The about text is only requested from the SDK on Android; elsewhere the text set in the
        // scene stays.
        if(Application.platform == RuntimePlatform.Android)
        {
            AboutText.text = Payment.Self.GetAbout();
        }
    }

    void SetRenturn()
    {
        // Hides the panel rather than destroying it, so Start does not run again when it is
        // reopened.
        gameObject.SetActive(false);
    }


}
