/// <summary>
/// Ads the Android side can show; each name is the Java method that SDK calls.
/// </summary>
public enum ADType
{
    AD_Video,
    AD_QuitGame
}
