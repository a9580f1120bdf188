/*
 * Sends text to other Android apps through Unity's Java bridge: it builds an ACTION_SEND intent of
 * type text/plain that carries the subject and text, wraps it in a chooser titled "Share", and
 * starts it from Unity's current activity.
 */
using UnityEngine;

public class MyUtilities
{
  /// <summary>
  /// Opens Android's share sheet with a plain text message.
  /// </summary>
  public static void Share(string subject, string text)
  {
    var intentClass = new AndroidJavaClass("android.content.Intent");
    var intent = new AndroidJavaObject("android.content.Intent");
    intent.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
    intent.Call<AndroidJavaObject>("setType", "text/plain");
    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
    intent.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

    var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
    var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
    // The chooser asks the user which app receives the text.
    var chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intent, "Share");
    currentActivity.Call("startActivity", chooser);
  }
}
