/*
 * Registry entry pairing a name, regex pattern and priority with an instance source.
 */
namespace zalleTec.Utilities.Registry
{
    public interface IMatchRegistryNode<T>
    {
        string Name { get; set; }
        string Pattern { get; set; }
        int Priority { get; set; }

        T GetInstance();
    }
}
