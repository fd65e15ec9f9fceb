// Stand-in for the test executive's filter provider (not available here). The executive compiles each
// filter (a C# expression over the station's assets); this stand-in asks the host's own predicate instead,
// which says whether a filter holds on this station.
using System;
using System.Collections;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMDeveloper.Host
{
    public class FilterProvider : IFilterProvider
    {
        private readonly Func<string, bool> m_holds;

        /// <param name="holds">Says whether a filter expression holds on this station.</param>
        public FilterProvider(Func<string, bool> holds)
        {
            m_holds = holds;
        }

        /// <summary>The first element whose filter holds, else the first without a filter, else null.</summary>
        public object ApplyFilter(ICollection collection)
        {
            object unfiltered = null;
            foreach (object item in collection)
            {
                IFilterableConnectionElement element = item as IFilterableConnectionElement;
                if (element == null || string.IsNullOrEmpty(element.Filter))
                {
                    unfiltered = unfiltered ?? item;
                }
                else if (element.GetFilterExpression(this).Evaluate(item))
                {
                    return item;
                }
            }
            return unfiltered;
        }

        public IExpressionEvaluator MakeExpression(string filter)
        {
            return new Evaluator(filter, m_holds);
        }

        public bool ValidateFilter(IExpressionEvaluator filterExpression)
        {
            return filterExpression != null;
        }

        public string FormatAsset(string text)
        {
            return text;
        }

        public string FormatAsset(string text, out int numberOfChanges, bool throwException)
        {
            numberOfChanges = 0;
            return text;
        }

        private class Evaluator : IExpressionEvaluator
        {
            private readonly string m_filter;
            private readonly Func<string, bool> m_holds;

            public Evaluator(string filter, Func<string, bool> holds)
            {
                m_filter = filter;
                m_holds = holds;
            }

            public bool Evaluate(object context)
            {
                return m_holds(m_filter);
            }

            public void Clear()
            {
            }
        }
    }
}
