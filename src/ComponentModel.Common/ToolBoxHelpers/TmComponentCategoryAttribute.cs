using System;
using System.ComponentModel;

namespace Agilent.TMFramework.ComponentModel
{
    /// <summary>
    /// Determines the category(Emulator, Logic & Control, etc.) and filter(Allow or Deny) for all
    /// test modules and measurements of that class type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, Inherited = true)]
    public sealed class TmComponentCategoryAttribute : Attribute
    {
        private string m_category;

        /// <summary>
        /// Constructor
        /// </summary>
        public TmComponentCategoryAttribute()
        {
            // Uses empty rather than null, so Category never returns null from this constructor.
            m_category = string.Empty;
            FilterType = ToolboxItemFilterType.Allow;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">THe category the component will go in the Tool Box</param>
        public TmComponentCategoryAttribute(string category)
        {
            // A null or empty category is allowed; it makes the attribute count as default.
            m_category = category;
            FilterType = ToolboxItemFilterType.Allow;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">THe category the component will go in the Tool Box</param>
        /// <param name="filterType">Specifies how to filter the test module (Allow is default).</param>
        public TmComponentCategoryAttribute(string category, ToolboxItemFilterType filterType)
        {
            m_category = category;
            FilterType = filterType;
        }

        /// <summary>
        /// Gets/Sets the category (Emulator, Logic & Control, etc.) 
        /// the test module or measurement appears in within the Visual Studio Tool Box.
        /// </summary>
        public string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        /// <summary>
        /// Gets/Sets how the test module or measurement is filtered in the Tool Box.
        /// </summary>
        public ToolboxItemFilterType FilterType { get; set; }

        public override bool IsDefaultAttribute()
        {
            // Default depends only on the category, so an attribute with no category but a Deny
            // filter still counts as default.
            return string.IsNullOrEmpty(m_category);
        }
    }
}
