using System;

namespace Agilent.TMDeveloper.ComponentModel
{
	/// <summary>
	/// AllowMultiple lets a class carry several rules. Because Inherited is true, a derived class
	/// also reports the rules declared on its base classes.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class ResourceRedirectionAttribute : Attribute
	{
		private readonly string m_Entity = String.Empty;
		private readonly RedirectionTarget m_Target;
		private readonly Type m_Type;

		/// <summary>
		/// Initializes a new instance of the ResourceRedirectionAttribute class.
		/// </summary>
		/// <param name="redirectorType">The type of IResourceRedirector component to instantiate and initialize if the redirection rule is used to redirect to an entity.</param>
		/// <param name="target">The redirection rule to be applied if the attribute is applicable.</param>
		/// <param name="entity">The redirection entity to be used if the redirection rule is being applied.</param>
		public ResourceRedirectionAttribute(System.Type redirectorType, RedirectionTarget target, String entity)
		{
			// The redirector type is stored unchecked and may be null.
			m_Type = redirectorType;
			m_Target = target;
			// A null entity is stored as an empty string, so Entity is never null.
			m_Entity = entity == null ? string.Empty : entity;
		}

		/// <summary>
		/// Determines the type of IResourceRedirector component to instantiate and initialize if the redirection rule is used to redirect to an entity.
		/// </summary>
		public System.Type ResourceRedirectorType
		{
			get
			{
				return m_Type;
			}
		}

		/// <summary>
		/// Determines the redirection rule to be applied if the attribute is applicable.
		/// </summary>
		public RedirectionTarget Target
		{
			get
			{
				return m_Target;
			}
		}

		/// <summary>
		/// Determines the redirection entity to be used if the redirection rule is being applied.
		/// </summary>
		public String Entity
		{
			get
			{
				return m_Entity;
			}
		}
	}
}
