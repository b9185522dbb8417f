/*
 * Opens the device mail client with a prefilled feedback message whose subject holds the app
 * version, device model and OS.
 */
using UnityEngine;

public static class SendEmail
{
    public static void SendEmailToUS()
    {
        string myMail = "support@studio.example";
        string subject = MyEscapeURL("Smash.io (" + MyPhoneInfo()
            + ")");
        string body;
        body = MyEscapeURL("Please write down your idea \r\n Thanks !");

        Application.OpenURL("mailto:" + myMail + "?subject=" + subject + "&body=" + body);
    }

    private static string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    private static string MyPhoneInfo()
    {

        // 操作系统

        string deviceOS = SystemInfo.operatingSystem;

        // 取应用程序版本号

        string appVersion = Application.version;

        //phone型号

        string deviceModel = SystemInfo.deviceModel;

        return appVersion + " ," + deviceModel + " ," + deviceOS;
    }
}
