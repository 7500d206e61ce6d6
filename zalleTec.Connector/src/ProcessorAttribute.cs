/*
 * Marks a processor class with its registry id, file name pattern, priority, instance sharing and
 * context, and lets the XML configuration override these values. Factory_TS reads the attribute
 * through reflection, copies it with Clone and applies SetOverrides to the copy, so the instance
 * read from the class keeps its declared values.
 */
using System;
using System.Xml;

namespace zalleTec.Connector
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class ProcessorAttribute : Attribute
    {
        public string Id { get; private set; }
        public string FileRegEx { get; private set; }
        public ProcessorPriority Priority { get; private set; }
        public bool ShareInstance { get; private set; }
        public ProcessorContext Context { get; private set; }
        public ProcessorAttribute(string id, string fileRegEx, bool shareInstance = false, ProcessorPriority priority = ProcessorPriority.Standard, ProcessorContext context = ProcessorContext.Invoice)
        {
            this.Id = id;
            this.FileRegEx = fileRegEx;
            this.Priority = priority;
            this.ShareInstance = shareInstance;
            this.Context = context;
        }

        /// <summary>
        /// Lets Clone create an empty instance and fill the private setters through an object
        /// initializer.
        /// </summary>
        protected ProcessorAttribute()
        {
            
        }

        public ProcessorAttribute Clone()
        {
            return new ProcessorAttribute { Id = this.Id, FileRegEx = this.FileRegEx, Priority = this.Priority, 
                ShareInstance = this.ShareInstance, Context = this.Context };
        }

        /// <summary>
        /// Changes this instance in place and returns it for chaining. Each attribute present on
        /// the node replaces one value. Enum names parse ignoring case, so priority="standard"
        /// works, while an unknown name or a non-boolean shareInstance throws.
        /// </summary>
        public ProcessorAttribute SetOverrides(XmlNode overrides)
        {
            if (overrides.Attributes["id"] != null)
                this.Id = overrides.Attributes["id"].Value;

            if (overrides.Attributes["regExp"] != null)
                this.FileRegEx = overrides.Attributes["regExp"].Value;

            if (overrides.Attributes["priority"] != null)
                this.Priority = (ProcessorPriority) Enum.Parse(typeof (ProcessorPriority), overrides.Attributes["priority"].Value, true);

            if (overrides.Attributes["shareInstance"] != null)
                this.ShareInstance = bool.Parse(overrides.Attributes["shareInstance"].Value);

            if (overrides.Attributes["context"] != null)
                this.Context = (ProcessorContext)Enum.Parse(typeof(ProcessorContext), overrides.Attributes["context"].Value, true);

            return this;
        }
    }
}
