using System;

namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates a template for the specific Driver package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=true)]
    public class ReportTemplateAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateAttribute"/> class
        /// with TemplateName.
        /// </summary>
        /// <param name="template">The template</param>
        public ReportTemplateAttribute(string template)
        {
            Template = template;
            // System is set to "" rather than null, and TemplateId stays null in this constructor
            // and the next one. Inside this class, the name System refers to this property, so
            // types from the System namespace need the global:: prefix.
            System = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateAttribute"/> class
        /// with TemplateName and SystemName.
        /// </summary>
        /// <param name="template">The template</param>
        /// <param name="system">The system</param>
        public ReportTemplateAttribute(string template, string system)
        {
            Template = template;
            System = system;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportTemplateAttribute"/> class
        /// with a TemplateName and SystemName.
        /// </summary>
        /// <param name="template">The template name.</param>
        /// <param name="system">The system name.</param>
        /// <param name="templateId">The number of a tsp test, if the driver could provide multiple test data. This parameter is used to distinguish amoung those templates.</param>
        public ReportTemplateAttribute(string template, string system, string templateId)
        {
            Template = template;
            System = system;
            TemplateId = templateId;
        }

        /// <summary>
        /// Gets the template.
        /// </summary>
        public string Template { get; private set; }

        /// <summary>
        /// Name of the product. Same as product name in Admin Config files.
        /// </summary>
        public string System { get; private set; }

        /// <summary>
        /// Gets or sets the id that distinguishes among the templates of the driver.
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// Returns a template attribute with default values.
        /// </summary>
        public static ReportTemplateAttribute Default
        {
            get
            {
                // Builds a new instance on every call, so setting TemplateId on one result never
                // affects another.
                return new ReportTemplateAttribute(string.Empty, string.Empty);
            }
        }


        /// <summary>
        /// Indicates whether the value of this instance is the default template attribute.
        /// </summary>
        public override bool IsDefaultAttribute()
        {
            // TemplateId is not considered, so an attribute with only an id set still counts as
            // the default. AllowMultiple lets a class carry several templates, each checked
            // separately.
            return string.IsNullOrEmpty(Template) && string.IsNullOrEmpty(System);
        }
    }
}
