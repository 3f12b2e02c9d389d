/*
 * Static wrappers that forward promotion requests by method name to a static method of an Android
 * Java helper class. RequestTelbetorPromo shows the promotion at most once per process, guarded by
 * the static showCount. The square methods pass their arguments straight through.
 */
using UnityEngine;

public class TelbetorPromo  {

    private static int showCount = 0;

    public static void RequestTelbetorPromo()
    {
        if (showCount > 0)
            return;
        showCount++;
        TelbetorPromotionAndroid.Show();
    }

    public static void FetchTelbetorSquare()
    {
        TelbetorPromotionAndroid.Call("fetchSquare");
    }

    public static void ShowTelbetorSquare(float positionX, float positionY)
    {
        Debug.Log("Unity Show Telbetor Square");
        TelbetorPromotionAndroid.Call("showSquare", positionX, positionY);
    }

    public static void RemoveTelbetorSquare()
    {
        TelbetorPromotionAndroid.Call("removeSquare");
    }
}

internal class TelbetorPromotionAndroid
{
    public static void Show()
    {
        Call("showPromotion");
    }

    public static void Call(string method, params object[] args)
    {
        // A new class handle is made for each call and disposed by using once the static method
        // returns.
        using (AndroidJavaClass unity3DHelperClass = new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper"))
        {
            unity3DHelperClass.CallStatic(method, args);
        }
    }
}
