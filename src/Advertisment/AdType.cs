namespace Advertisment
{
    public enum AdType
    {
        Banner,
        Banner_top,
        Rewarded,
        Banner_bottom = Banner
    }
}
