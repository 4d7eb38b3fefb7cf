using Facebook.Unity;

public static class FBHelper
{
    /// <summary>
    /// Reports the app's activation, initialising the SDK first when needed.
    /// </summary>
    public static void ActivateApp()
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
        else
            FB.Init(FB.ActivateApp);
    }
}
