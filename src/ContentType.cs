public enum ContentType
{
    Free,
    Ads,
    InApp
}
