public enum DeviceAspectRatio
{
    ratio_4x3,
    ratio_16x9,
    ratio_2x1
}
