/*
 * Registry node that keeps one ICloneable object and hands out a clone of it on every request.
 */
namespace zalleTec.Utilities.Registry
{
    using System;

    public class PrototypeNode<T> : BaseNode<T>
    {
        private T Instance
        {
            get;
            set;
        }

        public PrototypeNode(T instance, string name, string pattern, int priority = 0)
            : base(name, pattern, priority)
        {
            if (!(instance is ICloneable))
                throw new Exception("Can not create a prototype node for an object that is not ICloneable.");

            this.Instance = instance;
        }

        public override T GetInstance()
        {
            // How deep the copy goes is decided by the object's own Clone.
            return (T)((ICloneable)this.Instance).Clone();
        }
    }
}
