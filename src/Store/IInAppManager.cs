/*
 * Exposes a single call, Connection, which InAppController implements to reach the billing store.
 */
namespace Store
{
    public interface IInAppManager
    {
        void Connection();
    }
}
