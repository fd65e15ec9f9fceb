using System;

// ReSharper disable once CheckNamespace
namespace Agilent.TMDeveloper.ComponentModel
{
    /// <summary>
    /// Indicates the author of the code
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class)]
    public sealed class AuthorAttribute : Attribute
    {
        /// <summary>
        /// initializes a new instance of the AuthorAttribute class 
        /// with author specified
        /// </summary>
        /// <param name="author">the name of the author</param>
        public AuthorAttribute(string author)
        {
            // Stored exactly as passed. Null and empty are both accepted and are treated as the
            // default value by IsDefaultAttribute.
            Author = author;
        }

        /// <summary>
        /// Gets the author of the code
        /// </summary>
        public string Author { get; private set; }

        /// <summary>
        /// Indicates whether the value of this instance is the attribute's default value.
        /// </summary>
        /// <returns>Return true if author is not specified, otherwise false</returns>
        public override bool IsDefaultAttribute()
        {
            // A null author and an empty author both count as the default, so [Author("")] reports
            // itself as default.
            return string.IsNullOrEmpty(Author);
        }
    }
}
