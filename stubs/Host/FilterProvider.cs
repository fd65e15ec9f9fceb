// Stand-in for the test executive's filter provider (not available here). The executive compiles each
// filter, a C# expression over the station's assets; this stand-in reads only the part of C# that filters
// use: calls of IsModel and HasOptions on an asset by name (DMM1.IsModel("34401A")) or, without a name, on
// any of the station's assets, joined by !, && and || with parentheses. It asks the calls of the station's
// asset descriptors, which the host registers by name. A filter it cannot read is an error, never true.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;

namespace Agilent.TMDeveloper.Host
{
    public class FilterProvider : IFilterProvider
    {
        private static readonly Regex s_token = new Regex(@"\G\s*(?:(?<t>&&|\|\||[!().,])|(?<t>""(?:[^""\\]|\\.)*"")|(?<t>[A-Za-z_]\w*))");
        private readonly AssetDescriptorService m_assets;

        /// <param name="assets">The station's asset descriptors by name.</param>
        public FilterProvider(AssetDescriptorService assets)
        {
            m_assets = assets;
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
            return new Evaluator(filter, m_assets);
        }

        public bool ValidateFilter(IExpressionEvaluator filterExpression)
        {
            Evaluator evaluator = filterExpression as Evaluator;
            return evaluator != null && evaluator.Error == null;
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
            private readonly AssetDescriptorService m_assets;
            private readonly List<string> m_tokens = new List<string>();
            private readonly Func<bool> m_expression;
            private int m_next;

            public Evaluator(string filter, AssetDescriptorService assets)
            {
                m_assets = assets;
                int end = 0;
                for (Match match = s_token.Match(filter); match.Success; match = match.NextMatch())
                {
                    m_tokens.Add(match.Groups["t"].Value);
                    end = match.Index + match.Length;
                }
                try
                {
                    m_expression = Or();
                    if (m_next != m_tokens.Count || filter.Substring(end).Trim().Length > 0)
                    {
                        throw new FormatException("Cannot read the filter '" + filter + "' after '" + filter.Substring(0, end) + "'.");
                    }
                }
                catch (FormatException e)
                {
                    Error = e;
                }
            }

            public FormatException Error { get; private set; }

            public bool Evaluate(object context)
            {
                if (Error != null)
                {
                    throw Error;
                }
                return m_expression();
            }

            public void Clear()
            {
            }

            private string Next(string expected)
            {
                string token = m_next < m_tokens.Count ? m_tokens[m_next] : null;
                if (token == null || (expected != null && token != expected))
                {
                    throw new FormatException("Expected " + (expected ?? "more") + " in the filter.");
                }
                m_next++;
                return token;
            }

            /// <summary>Reads the next token if it is the given one.</summary>
            private bool Accept(string token)
            {
                bool next = m_next < m_tokens.Count && m_tokens[m_next] == token;
                m_next += next ? 1 : 0;
                return next;
            }

            private Func<bool> Or()
            {
                Func<bool> left = And();
                while (Accept("||"))
                {
                    Func<bool> first = left, second = And();
                    left = () => first() || second();
                }
                return left;
            }

            private Func<bool> And()
            {
                Func<bool> left = Unary();
                while (Accept("&&"))
                {
                    Func<bool> first = left, second = Unary();
                    left = () => first() && second();
                }
                return left;
            }

            private Func<bool> Unary()
            {
                if (Accept("!"))
                {
                    Func<bool> operand = Unary();
                    return () => !operand();
                }
                if (Accept("("))
                {
                    Func<bool> inner = Or();
                    Next(")");
                    return inner;
                }
                return Call();
            }

            /// <summary>[asset.]IsModel("...", ...) or [asset.]HasOptions("...", ...).</summary>
            private Func<bool> Call()
            {
                string first = Next(null);
                bool named = Accept(".");
                string name = named ? first : null;
                string method = named ? Next(null) : first;
                if (method != "IsModel" && method != "HasOptions")
                {
                    throw new FormatException("The filter calls " + method + ", which is not IsModel or HasOptions.");
                }
                List<string> arguments = new List<string>();
                Next("(");
                do
                {
                    string text = Next(null);
                    if (!text.StartsWith("\""))
                    {
                        throw new FormatException("The filter gives " + method + " " + text + ", which is not a string.");
                    }
                    arguments.Add(Regex.Replace(text.Substring(1, text.Length - 2), @"\\(.)", "$1"));
                }
                while (Accept(","));
                Next(")");
                string[] values = arguments.ToArray();
                Func<AssetDescriptor, bool> holds = asset => method == "IsModel" ? asset.IsModel(values) : asset.HasOptions(values);
                return () => (name == null ? m_assets.Assets : new[] { m_assets.GetAssetDescriptor(null, name, typeof(AssetDescriptor), false) as AssetDescriptor })
                    .Any(asset => asset != null && holds(asset));
            }
        }
    }
}
