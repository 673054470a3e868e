// Stand-in for the Java side of the payment SDK (com.joymeng.PaymentSdkV2.PaymentJoy) and of
// com.unity3d.player.UnityPlayer, reached through AndroidJavaClass by class name. Every charge and
// gift exchange is answered unpaid ("2,index,failed"), on a later frame, through UnitySendMessage to the
// handler object's handleResult; only a test's own call of AnswerPaid makes it answer paid. The SDK's
// own code-entry dialog (startGetFreeKey) is not rebuilt: it is logged and gets no answer. It has no
// more games; exitGame quits.
using UnityEngine;

namespace Sdk
{
    public static class PaymentJoy
    {
        static string HandleName;
        static bool Paid;
        /// <summary>For tests only: whether the next charges are answered paid.</summary>
        public static void AnswerPaid(bool paid) { Paid = paid; }
        /// <summary>For tests only: whether the SDK says there are more games.</summary>
        public static bool MoreGame;

        internal static void Reset() { HandleName = null; Paid = false; MoreGame = false; }

        internal static object CallStatic(string method, object[] args)
        {
            switch (method)
            {
                case "onCreate": case "pause": return null;
                case "setHandleName": HandleName = (string)args[0]; return null;
                case "doCharge": case "startExchangeGift":
                    // An exchange comes with the activity before its index.
                    object index = args[args.Length - 1];
                    string answer = (Paid ? "1," + index + ",success" : "2," + index + ",failed");
                    Debug.Log("PaymentSDK: " + (method == "doCharge" ? "charge " : "exchange ") + index + " answered " + answer);
                    Engine.NextFrame(() => UnityPlayer.UnitySendMessage(HandleName, "handleResult", answer));
                    return null;
                case "getResult": return Paid ? 1 : 2;
                case "haveMoreGame": return MoreGame;
                case "haveGift": return true;
                case "isMusicon": return true;
                case "getaboutstr": return "Zombie shooter\nVersion 1.0\nThe payment SDK stand-in answers every charge unpaid.";
                case "exitGame": Application.Quit(); return null;
                default: Debug.Log("PaymentSDK: " + method); return null;
            }
        }
    }

    public static class UnityPlayer
    {
        public static void UnitySendMessage(string objectName, string method, string message)
        {
            GameObject go = GameObject.Find(objectName);
            if (go != null) go.SendMessage(method, message);
            else Debug.Log("UnitySendMessage: no object " + objectName);
        }
    }
}
