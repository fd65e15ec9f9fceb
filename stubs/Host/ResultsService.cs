// Stand-in for the test executive's results service (not available here): records every result
// in an in-memory tree, one record per component and name that a caller can read back. As the
// executive does, a named record opened for a component moves the component's run information
// into it (a "Row" as an index of the open collection) until the record is published.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    /// <summary>A results record: its values and the records opened inside it.</summary>
    public class ResultRecord
    {
        public ResultRecord(string name, string kind)
        {
            Name = name;
            Kind = kind;
            Values = new List<KeyValuePair<string, object>>();
            Children = new List<ResultRecord>();
        }

        public string Name { get; private set; }
        public string Kind { get; private set; }
        public bool Published { get; internal set; }
        internal IRunInfoService RunInfo { get; set; }
        public List<KeyValuePair<string, object>> Values { get; private set; }
        public List<ResultRecord> Children { get; private set; }

        /// <summary>The last value recorded under a name, or null.</summary>
        public object this[string name]
        {
            get { return Values.Where(v => v.Key == name).Select(v => v.Value).LastOrDefault(); }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            Write(text, "");
            return text.ToString();
        }

        private void Write(StringBuilder text, string indent)
        {
            text.AppendLine(indent + Name + " (" + Kind + ")");
            foreach (KeyValuePair<string, object> value in Values) text.AppendLine(indent + "  " + value.Key + " = " + value.Value);
            foreach (ResultRecord child in Children) child.Write(text, indent + "  ");
        }
    }

    public class ResultsService : IResultsService
    {
        private readonly Dictionary<object, Stack<ResultRecord>> m_open = new Dictionary<object, Stack<ResultRecord>>();

        public ResultsService()
        {
            Root = new ResultRecord("Results", "Root");
        }

        /// <summary>The tree of every record.</summary>
        public ResultRecord Root { get; private set; }

        /// <summary>The records of a component (its own and the ones it opened), in the order opened.</summary>
        public IEnumerable<ResultRecord> RecordsOf(object locationSpecifier)
        {
            return All(Root).Where(r => m_owners.ContainsKey(r) && m_owners[r] == locationSpecifier);
        }

        private readonly Dictionary<ResultRecord, object> m_owners = new Dictionary<ResultRecord, object>();

        private static IEnumerable<ResultRecord> All(ResultRecord record)
        {
            yield return record;
            foreach (ResultRecord child in record.Children)
                foreach (ResultRecord r in All(child)) yield return r;
        }

        private ResultRecord Current(object locationSpecifier)
        {
            Stack<ResultRecord> open;
            if (!m_open.TryGetValue(locationSpecifier, out open) || open.Count == 0)
            {
                Open(locationSpecifier, NameOf(locationSpecifier), locationSpecifier.GetType().Name);
                open = m_open[locationSpecifier];
            }
            return open.Peek();
        }

        private static string NameOf(object locationSpecifier)
        {
            ITmComponent component = locationSpecifier as ITmComponent;
            return component != null ? component.Locator : locationSpecifier.ToString();
        }

        public void Open(object locationSpecifier, string name, string kind, params Attribute[] attributes)
        {
            Stack<ResultRecord> open;
            if (!m_open.TryGetValue(locationSpecifier, out open)) m_open[locationSpecifier] = open = new Stack<ResultRecord>();
            ResultRecord record = new ResultRecord(name, kind);
            (open.Count > 0 ? open.Peek() : Root).Children.Add(record);
            m_owners[record] = locationSpecifier;
            open.Push(record);
            IServiceProvider component = locationSpecifier as IServiceProvider;
            if (!string.IsNullOrEmpty(name) && component != null)
            {
                record.RunInfo = component.GetService(typeof(IRunInfoService)) as IRunInfoService;
                if (record.RunInfo != null) record.RunInfo.Push(name, kind == "Row");
            }
        }

        public void AddProperties(object locationSpecifier, object value, params Attribute[] filterAttributes)
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value, filterAttributes))
            {
                object propertyValue;
                try { propertyValue = property.GetValue(value); }
                catch (Exception) { continue; }
                Current(locationSpecifier).Values.Add(new KeyValuePair<string, object>(property.Name, propertyValue));
            }
        }

        public void AddProperty(object locationSpecifier, object value, string propertyName)
        {
            Current(locationSpecifier).Values.Add(new KeyValuePair<string, object>(propertyName, TypeDescriptor.GetProperties(value)[propertyName].GetValue(value)));
        }

        public void AddValue(object locationSpecifier, string name, object value, params Attribute[] decorationAttributes)
        {
            Current(locationSpecifier).Values.Add(new KeyValuePair<string, object>(name, value));
        }

        public void AddValue(object locationSpecifier, string name, object value, string units)
        {
            AddValue(locationSpecifier, name, value);
        }

        public void AddValue(object locationSpecifier, string name, object value, string units, string format)
        {
            AddValue(locationSpecifier, name, value);
        }

        public void Publish(object locationSpecifier)
        {
            Publish(locationSpecifier, false);
        }

        public void Publish(object locationSpecifier, bool leaveOpen)
        {
            Stack<ResultRecord> open;
            if (!m_open.TryGetValue(locationSpecifier, out open) || open.Count == 0) return;
            open.Peek().Published = true;
            if (leaveOpen) return;
            ResultRecord record = open.Pop();
            if (record.RunInfo != null) record.RunInfo.Pop();
        }
    }
}
