/*
 * Registers with StandInPushService using the OneSignal key from ServicesIds each time
 * PushRequestConfirm is called.
 */
namespace PushNotifications
{
    public class PushController
    {
        public void PushRequestConfirm()
        {
            StandInPushService.Register(ServicesIds.OneSignalKey);
        }
    }
}
