/*
 * Interface whose one method returns an object of the same interface type.
 */
namespace AlvoNix.DependencyServices
{
    public interface CustomCache
    {
        CustomCache GetInstance();
    }
}
