/*
 * Common base for registry nodes: it stores a name, a regex pattern and a priority, and leaves
 * each subclass to decide how GetInstance supplies an object.
 */
namespace zalleTec.Utilities.Registry
{
    public enum NodeTypeEnum { SharedNode, PrototypeNode, ReflectionNode }

    public abstract class BaseNode<T> : IMatchRegistryNode<T>
    {
        public abstract T GetInstance();

        public string Name
        {
            get;
            set;
        }
        public string Pattern
        {
            get;
            set;
        }
        /// <summary>
        /// Defaults to 0; in MatchRegistry_TS the lower value wins.
        /// </summary>
        public int Priority
        {
            get;
            set;
        }

        public BaseNode(string name, string pattern, int priority = 0)
        {
            this.Name = name;
            this.Pattern = pattern;
            this.Priority = priority;
        }
    }
}
