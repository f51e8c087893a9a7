using UnityEngine;

public static class DeviceInfo
{
    public static DeviceAspectRatio DeviceAspectRatio
    {
        get
        {
            var ratio = (float) Mathf.Max(Screen.width, Screen.height) / Mathf.Min(Screen.width, Screen.height);
            if (ratio >= 1.9f)
            {
                return DeviceAspectRatio.ratio_2x1;
            }

            return ratio >= 1.55f ? DeviceAspectRatio.ratio_16x9 : DeviceAspectRatio.ratio_4x3;
        }
    }
}
