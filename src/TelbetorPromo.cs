using UnityEngine;

/// <summary>
/// Requests the promotion only once per app session.
/// </summary>
public class TelbetorPromo  {

    private static int showCount = 0;

    public static void RequestTelbetorPromo()
    {
        // Static counter means later calls in the same session do nothing.
        if (showCount > 0)
            return;
        showCount++;
        TelbetorPromotionAndroid.Show();
    }

    public static void FetchTelbetorSquare()
    {
        
    }

    public static void ShowTelbetorSquare(float positionX, float positionY)
    {
        Debug.Log("Unity Show Telbetor Square");
    }

    public static void RemoveTelbetorSquare()
    {

    }
}

internal class TelbetorPromotionAndroid
{
    public static void Show()
    {
        using (AndroidJavaClass unity3DHelperClass = new AndroidJavaClass("com.telbetor.promotion.Unity3d.Unity3dHelper"))
        {
            unity3DHelperClass.CallStatic("showPromotion");
        }
    }
}
