namespace PushNotifications
{
    /// <summary>
    /// Asks for push notifications once: the first check says yes, every later one no.
    /// </summary>
    public class PushRequestChecker : IPushRequestChecker
    {
        private readonly SerializedPrefsBool _requested = new SerializedPrefsBool("Push.Requested", false);

        public bool CheckPushRequest()
        {
            if (_requested.Value) return false;
            _requested.Value = true;
            return true;
        }
    }
}
