/*
 * Registry whose Add calls, name lookups and matches all run inside one lock. Each node is kept
 * both in a name dictionary, which the indexer uses, and in an insertion-ordered list, which
 * GetMatchFor scans. The Add overloads wrap a type or an instance in a shared, prototype or
 * reflection node before storing it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace zalleTec.Utilities.Registry
{
    public class MatchRegistry_TS<T> : IMatchRegistry<T> where T : class
    {
        public int Count
        {
            get { return this.nodes.Count; }
        }

        public T this[string name]
        {
            get
            {
                lock (this.lockObj)
                {
                    // An unregistered name throws KeyNotFoundException.
                    return this.nameDict[name].GetInstance();
                }
            }
        }

        private object lockObj = new object();

        private IDictionary<String, IMatchRegistryNode<T>> nameDict = new Dictionary<String, IMatchRegistryNode<T>>();

        /// <summary>
        /// Keeps every node added, so a node replaced in nameDict under a reused name still takes
        /// part in matching.
        /// </summary>
        private IList<IMatchRegistryNode<T>> nodes = new List<IMatchRegistryNode<T>>();


        public void Add(IMatchRegistryNode<T> node)
        {
            lock (this.lockObj)
            {
                this.nameDict[node.Name] = node;
                this.nodes.Add(node);
            }
        }

        public void Add(Type t, bool shareInstance, string name, string pattern, int priority = 0)
        {
            lock (this.lockObj)
            {
                IMatchRegistryNode<T> newNode = null;
                // False, the default branch, creates a new object for each request; true builds
                // one object now through the parameterless constructor and shares it.
                switch (shareInstance)
                {
                    default:
                        newNode = new ReflectionNode<T>(t, name, pattern, priority);
                        break;
                    case true:
                        T inst = (T)Activator.CreateInstance(t);
                        newNode = new SharedNode<T>(inst, name, pattern, priority);
                        break;
                }
                // The nested Add takes the same lock again, which Monitor allows on the owning
                // thread.
                this.Add(newNode);
            }
        }

        public void Add(T instance, bool shareInstance, string name, string pattern, int priority = 0)
        {
            lock (this.lockObj)
            {
                IMatchRegistryNode<T> newNode = null;
                switch (shareInstance)
                {
                    case false:
                        // Without sharing, a cloneable instance serves as a prototype; otherwise
                        // each request builds a fresh object of its runtime type, and the given
                        // instance itself is never returned.
                        if (instance is ICloneable)
                            newNode = new PrototypeNode<T>(instance, name, pattern, priority);
                        else
                            newNode = new ReflectionNode<T>(instance.GetType(), name, pattern, priority);
                        break;
                    case true:
                        newNode = new SharedNode<T>(instance, name, pattern, priority);
                        break;
                }
                this.Add(newNode);
            }
        }

        public T GetMatchFor(string str)
        {
            lock (this.lockObj)
            {
                bool hasMatch = false;
                IMatchRegistryNode<T> nodeFound = null;

                for (int i = this.nodes.Count - 1; i >= 0; i--)
                {
                    IMatchRegistryNode<T> node = this.nodes[i];

                    // The scan runs newest to oldest and skips nodes whose priority is not below
                    // the current match, so the lowest priority wins and the latest added breaks
                    // ties; e.g. with A(1), B(0), C(1) all matching, C is found, then B, and A is
                    // skipped.
                    if (hasMatch && node.Priority >= nodeFound.Priority)
                        continue;

                    if (Regex.IsMatch(str, node.Pattern))
                    {
                        nodeFound = node;
                        hasMatch = true;
                    }
                }

                return nodeFound == null ? default(T) : nodeFound.GetInstance();
            }
        }
    }
}
