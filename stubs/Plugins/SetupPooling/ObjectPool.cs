// Stands in for the SetupPooling object pool, which src only names in a using alias.
namespace SetupPooling
{
    public class ObjectPool
    {
    }
}
