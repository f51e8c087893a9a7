namespace Common.EyeCheck
{
    public enum EyeCheckItemID
    {
        Circle,
        Square,
        Triangle,
        Star,
        Heart
    }
}
