/*
 * An interface with one parameterless check that answers true or false.
 */
namespace PushNotifications
{
    public interface IPushRequestChecker
    {
        bool CheckPushRequest();
    }
}
