// Stand-in for the full-screen ad wrapper: no ad network here, so it only says that the ad shows.
public static class MyAdvertisement
{
    public static void ShowFullNormal()
    {
        System.Console.WriteLine("ad full");
    }
}
