/*
 * Registry node that returns the same stored object on every request, so all callers share it and
 * any state it holds.
 */
namespace zalleTec.Utilities.Registry
{

    public class SharedNode<T> : BaseNode<T>
    {
        private T Instance
        {
            get;
            set;
        }

        public SharedNode(T instance, string name, string pattern, int priority = 0)
            : base(name, pattern, priority)
        {
            this.Instance = instance;
        }

        public override T GetInstance()
        {
            return this.Instance;
        }
    }
}
