using UnityEngine;
 
 
 /*
 * Java/C# Bridge that runs both Java and C# on Android, for sharing text, emails and attaching files to an email.
 * 
 * Usage:
 *  Attach file to email 
 *          (file path should be in the from string):         "file:///mnt/sdcard/Download/somefile.jpg" 
 *          AndroidEmail.SendEmail(address, "Subject", "Mail Body", filePath);
 * 
 *  Share Text:
 *          AndroidEmail.ShareText("Subject", body);
 */

public class AndroidEmail
{

    /// <summary>
    /// Returns the string.
    /// </summary>
    /// <returns>The string.</returns>
    public static string ReturnString()
    {
        // Static calls need only the class handle, so no Java object is created here.
        return new AndroidJavaClass("com.taktylstudios.emailattachment.Bridge").CallStatic<string>("ReturnString");
    }

    /// <summary>
    /// Returns the int.
    /// </summary>
    /// <returns>The int.</returns>
    public static int ReturnInt()
    {
        return new AndroidJavaClass("com.taktylstudios.emailattachment.Bridge").CallStatic<int>("ReturnInt");
    }

    /// <summary>
    /// Returns the instance string.
    /// </summary>
    /// <returns>The instance string.</returns>
    public static string ReturnInstanceString()
    {
        // Each call builds a fresh Bridge object through its no-argument constructor, so nothing
        // set on an earlier instance carries over.
        return new AndroidJavaObject("com.taktylstudios.emailattachment.Bridge").Call<string>("ReturnInstanceString");
    }

    /// <summary>
    /// Returns the instance int.
    /// </summary>
    /// <returns>The instance int.</returns>
    public static int ReturnInstanceInt()
    {
        return new AndroidJavaObject("com.taktylstudios.emailattachment.Bridge").Call<int>("ReturnInstanceInt");
    }

    /// <summary>
    /// Shares.
    /// </summary>
    /// <param name="subject">Subject.</param>
    /// <param name="body">Body.</param>
    public static void ShareText(string subject, string body)
    {
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        // The current Unity activity is looked up on every call and passed as the first argument
        // of the Java method.
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        // The method name and the count, order and types of the arguments must match the Java
        // method, or the lookup fails at runtime.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.taktylstudios.emailattachment.MainActivity"))
        {
            //run the functions in Java "classname" 
            jc.CallStatic("shareText", currentActivity, subject, body);
        }
    }


    /// <summary>
    /// Sends the email.
    /// </summary>
    /// <param name="address">Address.</param>
    /// <param name="subject">Subject.</param>
    /// <param name="body">Body.</param>
    /// <param name="filePath">File path.</param>
    public static void SendEmail(string address, string subject, string body, string filePath)
    {
        //C# way of getting Java functions going...
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaClass jc = new AndroidJavaClass("com.taktylstudios.emailattachment.MainActivity"))
        {
            //run the functions in Java "classname" 
            jc.CallStatic("sendMail", currentActivity, address, subject, body, filePath);
        }
    }
}
