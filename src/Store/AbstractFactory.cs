/*
 * A base for keyed lookups: subclasses fill their data in Filling and then serve GetObject.
 */
namespace Store
{
    public abstract class AbstractFactory<TData, TKey>
    {
        protected abstract void Filling();

        public abstract TData GetObject(TKey key);
    }
}
