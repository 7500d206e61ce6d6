/*
 * Registry of named nodes with regex patterns that returns an instance by name or for a matching
 * string.
 */
namespace zalleTec.Utilities.Registry
{
    using System;

    public interface IMatchRegistry<T>
    {
        int Count { get; }
        T this[string name] { get; }

        void Add(IMatchRegistryNode<T> node);
        void Add(Type t, bool shareInstance, string name, string pattern, int priority = 0);
        void Add(T instance, bool shareInstance, string name, string pattern, int priority = 0);

        T GetMatchFor(string str);
    }
}
