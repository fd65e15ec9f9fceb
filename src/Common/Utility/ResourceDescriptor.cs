/*
 * Describes one resource requirement: acquisition name, owner locator, local name, kind, optional
 * flag, enable condition as expression text, requested type, and either a compatible-equipment
 * list or a match expression. Public constructors build a single requirement. Two internal
 * constructors derive new descriptors: one redirects an existing descriptor to another name and
 * owner, the other merges two descriptors with the same acquisition name; both combine requested
 * types and carry history. The private IsList flag decides whether IsSupported and
 * GetSupportedModels use the equipment list or the expression. Two nested converters show the
 * history as text and rebuild a descriptor from property values.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Resources;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Agilent.TMFramework.ComponentModel.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Aggregates information about a resource.
    /// </summary>
    [TypeConverter(typeof(ResourceDescriptorConverter))]
    public class ResourceDescriptor
    {
        /// <summary>
        /// Shows a history array as one string of "-&gt; " plus each entry's acquisition name, with
        /// no separator between entries, so entries named A and B give "-&gt; A-&gt; B". Any other
        /// value or target type goes to the ArrayConverter base.
        /// </summary>
        internal class HistoryConverter : ArrayConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                ResourceDescriptor[] history = value as ResourceDescriptor[];
                if (history != null && destinationType == typeof(string))
                {
                    StringBuilder sr = new StringBuilder();
                    for (int t = 0; t < history.Length; t++)
                    {
                        sr.Append(string.Format("-> {0}", history[t].AcquisitionName));
                    }
                    return sr.ToString();
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #region ResourceDescriptorConverter

        /// <summary>
        /// Lets a property grid expand a descriptor and rebuild it from edited values, because
        /// CreateInstance is reported as supported.
        /// </summary>
        internal class ResourceDescriptorConverter : ExpandableObjectConverter
        {
            public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
            {

                return true;
            }

            /// <summary>
            /// Reads nine entries by property name and passes them to the enabled-expression
            /// constructor. Every key must be present, because a missing Optional or ResourceKind
            /// entry is null and cannot be unboxed. Additional attributes are not read, so the
            /// rebuilt descriptor gets an empty attribute collection, no history and analysis-only
            /// false.
            /// </summary>
            public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
            {
                return new ResourceDescriptor(
                    (string)propertyValues["OwnerLocator"],
                    (string)propertyValues["LocalName"],
                    (string)propertyValues["AcquisitionName"],
                    (ResourceKind)propertyValues["ResourceKind"],
                    (string)propertyValues["Description"],
                    (bool)propertyValues["Optional"],
                    (string)propertyValues["EnabledExpression"],
                    (Type)propertyValues["Type"],
                    (CompatibleEquipments)propertyValues["CompatibleEquipment"]);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the names, the type and the expression unset. Only the two lists are created and
        /// the kind defaults to SubModule. IsList is not set here, so it stays false.
        /// </summary>
        public ResourceDescriptor()
        {
            this.ComponentUnique = new System.Collections.Generic.List<string>();
            this.AlternativeGroup = new List<AlternativeSolution>();
            ResourceKind = ResourceKind.SubModule;
        }

        /// <summary>
        /// The obsolete overloads all pass bool.TrueString as the enabled expression, so
        /// descriptors built through them report IsEnabled true without building an evaluator.
        /// </summary>
        [Obsolete("Use optional expression constructor")]
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, Type type, CompatibleEquipments compatibleEquipment)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, bool.TrueString, type, compatibleEquipment, new Attribute[0]) { }

        [Obsolete("Use optional expression constructor")]
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, Type type, IEnumerable<string> compatibleEquipment, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, bool.TrueString, type, compatibleEquipment, false, additionalAttributes) { }

        [Obsolete("Use optional expression constructor")]
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, Type type, CompatibleEquipments compatibleEquipment, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, bool.TrueString, type, compatibleEquipment, false, additionalAttributes) { }

        [Obsolete("Use optional expression constructor")]
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, Type type, IEnumerable<string> compatibleEquipment, bool analysisOnly, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, bool.TrueString, type, new CompatibleEquipments(compatibleEquipment), analysisOnly, additionalAttributes) { }
        
        [Obsolete("Use optional expression constructor")]
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, Type type, CompatibleEquipments compatibleEquipment, bool analysisOnly, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, bool.TrueString, type, compatibleEquipment, analysisOnly, additionalAttributes) { }

        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, string enabledExpression, Type type, CompatibleEquipments compatibleEquipment)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, enabledExpression, type, compatibleEquipment, new Attribute[0]) { }

        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, string enabledExpression, Type type, IEnumerable<string> compatibleEquipment, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, enabledExpression, type, compatibleEquipment, false, additionalAttributes) { }

        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, string enabledExpression, Type type, CompatibleEquipments compatibleEquipment, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, enabledExpression, type, compatibleEquipment, false, additionalAttributes) { }

        /// <summary>
        /// Wraps the plain model-name sequence in a CompatibleEquipments before reaching the full
        /// constructor.
        /// </summary>
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, string enabledExpression, Type type, IEnumerable<string> compatibleEquipment, bool analysisOnly, Attribute[] additionalAttributes)
            : this(ownerName, localName, acquisitionName, resourceKind, description, optional, enabledExpression, type, new CompatibleEquipments(compatibleEquipment), analysisOnly, additionalAttributes) { }

        /// <summary>
        /// Every public overload and the redirect constructor end up here. acquisitionName must not
        /// be null, because StartsWith is called on it.
        /// </summary>
        public ResourceDescriptor(string ownerName, string localName, string acquisitionName, ResourceKind resourceKind, string description, bool optional, string enabledExpression, Type type, CompatibleEquipments compatibleEquipment, bool analysisOnly, Attribute[] additionalAttributes)
        {
            // A name with a bracket at either end marks an acquisition property. All leading and
            // trailing brackets are stripped, then the surrounding spaces, and what remains must
            // be a valid identifier. For example "[ Gain ]" and "Gain]" both become "[Gain]",
            // while "[2x]" throws ArgumentException.
            if (acquisitionName.StartsWith("[") || acquisitionName.EndsWith("]"))
            {
                string newName = acquisitionName.Trim(new char[] { '[', ']' }).Trim();
                if (!CodeGenerator.IsValidLanguageIndependentIdentifier(newName))
                {
                    throw new ArgumentException(string.Format("InvalidMemberIdentifier", acquisitionName));
                }

                AcquisitionName = "[" + newName + "]";
            }
            else
                AcquisitionName = acquisitionName;

            OwnerLocator = ownerName;
            LocalName = localName;
            Description = description;
            ResourceKind = resourceKind;
            Optional = optional;
            EnabledExpression = enabledExpression;
            AnalysisOnlyLoad = analysisOnly;
            this.Type = type;

            // A null type or plain object requests nothing specific, so AllRequestedTypes is
            // empty. Any other type becomes the single entry that the combining constructors later
            // fold together.
            if (type != null && !type.Equals(typeof(object)))
                AllRequestedTypes = new ReadOnlyCollection<Type>(new List<Type>(new Type[] { type }));
            else
                AllRequestedTypes = new ReadOnlyCollection<Type>(new List<Type>(new Type[] { }));
            // A null array keeps the empty collection from the field initializer.
            if (additionalAttributes != null)
                m_additionalAttributes = new AttributeCollection(additionalAttributes);
            m_compatibleEquipment = compatibleEquipment;
            // The equipment list governs matching until a non-null Expression is assigned.
            IsList = true;
            ComponentUnique = new System.Collections.Generic.List<string>();
            AlternativeGroup = new List<AlternativeSolution>();
        }

        /// <summary>
        /// Builds a descriptor under a new acquisition name and owner. It inherits local name,
        /// kind, description, optional flag and enabled expression from redirectedDescriptor, while
        /// type and equipment come from the arguments. It appends redirectedDescriptor to that
        /// descriptor's history, so repeated redirection builds a chain with the oldest entries
        /// first.
        /// </summary>
        internal ResourceDescriptor(string redirectedName, string ownerName, Type redirectedType, CompatibleEquipments redirectedEquipments, ResourceDescriptor redirectedDescriptor)
            : this(ownerName, redirectedDescriptor.LocalName, redirectedName, redirectedDescriptor.ResourceKind,
                redirectedDescriptor.Description, redirectedDescriptor.Optional, redirectedDescriptor.EnabledExpression, redirectedType, redirectedEquipments, new Attribute[] { })
        {
            // Starts from this descriptor's own requested type and folds in each type from the
            // redirected descriptor, keeping the most derived. A type derived from an existing
            // entry replaces the first such entry, and a type already covered by an equal or
            // derived entry is skipped. For example {Instrument} plus a redirected {Scope} that
            // derives from Instrument yields {Scope}, {Scope} plus {Instrument} stays {Scope}, and
            // unrelated types are both kept.
            List<Type> copyAllRequested = new List<Type>();
            copyAllRequested.AddRange(AllRequestedTypes);

            if (redirectedDescriptor.AllRequestedTypes != null)
            {
                foreach (Type type in redirectedDescriptor.AllRequestedTypes)
                {
                    Type candidate = copyAllRequested.Find(t1 => type.IsSubclassOf(t1));
                    if (candidate != null)
                    {
                        copyAllRequested.Remove(candidate);
                        copyAllRequested.Add(type);
                        continue;
                    }
                    if (copyAllRequested.Find(t1 => t1.IsSubclassOf(type) || t1.Equals(type)) == null)
                    {
                        copyAllRequested.Add(type);
                    }
                }
            }
            AllRequestedTypes = new ReadOnlyCollection<Type>(copyAllRequested);
            ArrayList al = new ArrayList(redirectedDescriptor.History);
            al.Add(redirectedDescriptor);
            m_history = (ResourceDescriptor[])al.ToArray(typeof(ResourceDescriptor));
            // MergeCompatibleEquipments returns its first argument, so the redirectedEquipments
            // passed in are kept.
            this.m_compatibleEquipment = MergeCompatibleEquipments(this.CompatibleEquipment, redirectedDescriptor.CompatibleEquipment);
            // this.Expression is still null here, so the merge returns the redirected descriptor's
            // expression. When that expression is non-null, the setter switches matching to it.
            this.Expression = MergeResourceExpressions(this.Expression, redirectedDescriptor.Expression);
            // Replaces the empty attribute array passed to the chained constructor with the
            // redirected descriptor's attributes.
            m_additionalAttributes = redirectedDescriptor.AdditionalAttributes;
            // Both lists are assigned, not copied, so the new and the redirected descriptor share
            // the same list instances and a change through either shows in both.
            this.ComponentUnique = redirectedDescriptor.ComponentUnique;
            this.AlternativeGroup = redirectedDescriptor.AlternativeGroup;
        }

         /// <summary>
         /// Returns ce1 unchanged and does not read ce2, so both combining constructors keep the
         /// first side's equipment.
         /// </summary>
         private CompatibleEquipments MergeCompatibleEquipments(CompatibleEquipments ce1, CompatibleEquipments ce2)
        {
            return ce1;
        }

        internal ResourceDescriptor(string ownerName, ResourceDescriptor descriptor1, ResourceDescriptor descriptor2)
            : this(ownerName, descriptor1, descriptor2, false)
        { }
        /// <summary>
        /// Combines two requirements for the same acquisition name into one. A differing name
        /// always throws, and a differing ResourceKind throws unless forceDifferentKind is true;
        /// the kind then comes from descriptor1.
        /// </summary>
        internal ResourceDescriptor(string ownerName, ResourceDescriptor descriptor1, ResourceDescriptor descriptor2, bool forceDifferentKind)
        {
            if (descriptor1.AcquisitionName != descriptor2.AcquisitionName)
                throw new ArgumentException("Descriptors cannot be merged.");
            if ((!forceDifferentKind) && (descriptor1.ResourceKind != descriptor2.ResourceKind))
                throw new ArgumentException("Descriptors cannot be merged.");

            AcquisitionName = descriptor1.AcquisitionName;
            // Descriptions are joined with a space and local names with a comma, so local names
            // "In" and "Out" give "In, Out". The result is optional only when both sources are.
            Description = string.Format("{0} {1}", descriptor1.Description, descriptor2.Description);
            ResourceKind = descriptor1.ResourceKind;
            LocalName = string.Format("{0}, {1}", descriptor1.LocalName, descriptor2.LocalName);
            Optional = descriptor1.Optional && descriptor2.Optional;

            // Combines the enable conditions as a logical and, with "True"/"true" as neutral and
            // "False"/"false" as absorbing. "true" with "x > 1" gives "x > 1", "x" with "False"
            // gives "false", and "a" with "b" gives "a && b". Other spellings such as "TRUE" are
            // treated as ordinary expressions.
            if ((descriptor1.EnabledExpression == bool.TrueString) || (descriptor1.EnabledExpression == bool.TrueString.ToLower()))
                EnabledExpression = descriptor2.EnabledExpression;
            else if ((descriptor2.EnabledExpression == bool.TrueString) || (descriptor2.EnabledExpression == bool.TrueString.ToLower()))
                EnabledExpression = descriptor1.EnabledExpression;
            else if ((descriptor1.EnabledExpression == bool.FalseString) || (descriptor1.EnabledExpression == bool.FalseString.ToLower())
                || (descriptor2.EnabledExpression == bool.FalseString) || (descriptor2.EnabledExpression == bool.FalseString.ToLower()))
                EnabledExpression = bool.FalseString.ToLower();
            else
                EnabledExpression = string.Format("{0} && {1}", descriptor1.EnabledExpression, descriptor2.EnabledExpression);

            // The merged descriptor is analysis-only if either source is.
            AnalysisOnlyLoad = descriptor1.AnalysisOnlyLoad | descriptor2.AnalysisOnlyLoad;

            // Keeps the more derived type when one is assignable from the other, and the non-null
            // one when one side is null. For unrelated types descriptor1's wins. For example
            // Instrument and Scope give Scope in either order.
            if (descriptor1.Type == null || (descriptor2.Type != null && descriptor1.Type.IsAssignableFrom(descriptor2.Type)))
                Type = descriptor2.Type;
            else if (descriptor2.Type == null || descriptor2.Type.IsAssignableFrom(descriptor1.Type))
                Type = descriptor1.Type;
            else
                Type = descriptor1.Type;

            // Applies the same most-derived folding as the redirect constructor, starting from
            // descriptor1's requested types.
            List<Type> copyAllRequested = new List<Type>();
            copyAllRequested.AddRange(descriptor1.AllRequestedTypes);

            if (descriptor2.AllRequestedTypes != null)
            {
                foreach (Type type in descriptor2.AllRequestedTypes)
                {
                    Type candidate = copyAllRequested.Find(t1 => type.IsSubclassOf(t1));
                    if (candidate != null)
                    {
                        copyAllRequested.Remove(candidate);
                        copyAllRequested.Add(type);
                        continue;
                    }
                    if (copyAllRequested.Find(t1 => t1.IsSubclassOf(type) || t1.Equals(type)) == null)
                    {
                        copyAllRequested.Add(type);
                    }
                }
            }

            AllRequestedTypes = new ReadOnlyCollection<Type>(copyAllRequested);

            // Concatenates both attribute sets in order, descriptor1's first.
            ArrayList al = new ArrayList(descriptor1.AdditionalAttributes);
            al.AddRange(descriptor2.AdditionalAttributes);
            m_additionalAttributes = new AttributeCollection((Attribute[])al.ToArray(typeof(Attribute)));

            m_compatibleEquipment = MergeCompatibleEquipments(descriptor1.CompatibleEquipment, descriptor2.CompatibleEquipment);

            // Set before the expression merge, which can clear it again. MergeResourceExpressions
            // clears it when two expressions are combined, and the Expression setter clears it for
            // any non-null result.
            IsList = true;

            // Only the two histories are joined; unlike redirection, neither source descriptor is
            // added.
            ArrayList allHistory = new ArrayList(descriptor1.History);
            allHistory.AddRange(descriptor2.History);
            m_history = (ResourceDescriptor[])allHistory.ToArray(typeof(ResourceDescriptor));

            Expression = MergeResourceExpressions(descriptor1.Expression, descriptor2.Expression);

            // New lists hold descriptor1's entries followed by descriptor2's, duplicates included,
            // so the merged descriptor does not share lists with its sources.
            this.ComponentUnique = new List<string>(descriptor1.ComponentUnique);
            this.ComponentUnique.AddRange(descriptor2.ComponentUnique);

            this.AlternativeGroup = new List<AlternativeSolution>(descriptor1.AlternativeGroup);
            this.AlternativeGroup.AddRange(descriptor2.AlternativeGroup);
        }
        #endregion

        public string AcquisitionName
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public bool Optional
        {
            get;
            private set;
        }

        /// <summary>
        /// Decides whether the resource is in use for requestor. The literal texts "True"/"true"
        /// and "False"/"false", and a null or empty expression, are answered directly. Anything
        /// else is compiled as C# once and the evaluator is cached. Later calls, even with another
        /// requestor, reuse the name table built on the first call and only pass the new requestor
        /// to Evaluate.
        /// </summary>
        public virtual bool IsEnabled(object requestor)
        {
            if ((EnabledExpression == bool.TrueString) || (EnabledExpression == bool.TrueString.ToLower()))
                return true;
            if ((EnabledExpression == bool.FalseString) || (EnabledExpression == bool.FalseString.ToLower()) ||
                string.IsNullOrEmpty(EnabledExpression))
                return false;

            if (m_enabledExpressionEvaluator == null)
            {
                // The expression can refer to the requestor by the name "Requestor". When the test
                // environment service has a unit under test, the expression can also refer to that
                // unit under ResourceAnalyzer's identifier.
                Hashtable nameTable = new Hashtable();
                nameTable.Add("Requestor", requestor);
                ITestEnvironmentService testEnvironmentService = TmDefaultServiceProvider.GetService<ITestEnvironmentService>(requestor);
                if ((testEnvironmentService != null) && (testEnvironmentService.UnitUnderTest != null))
                {
                    nameTable.Add(ResourceAnalyzer.UutAcquisitionIdentifier, testEnvironmentService.UnitUnderTest);
                }
                IExpressionService expressionService = TmDefaultServiceProvider.GetService<IExpressionService>(requestor);
                if (expressionService == null)
                    throw new ArgumentException("sericeProvider");

                // Failures while building the evaluator are rethrown as FormatException, with the
                // original as inner exception. Nothing is cached in that case, so the next call
                // tries again.
                try
                {
                    m_enabledExpressionEvaluator = expressionService.CreateExpressionEvaluator(requestor, EnabledExpression, CodeLanguage.CSharp, nameTable, null);
                }
                catch (Exception ex)
                {
                    throw new FormatException(string.Format("Invalid Enabled string format: {0}", ex.Message), ex);
                }
            }
            return (m_enabledExpressionEvaluator.Evaluate(requestor));
        }

        public string EnabledExpression
        {
            get;
            private set;
        }

        public bool AnalysisOnlyLoad
        {
            get;
            private set;
        }


        /// <summary>
        /// Has a public setter. The redirect constructor shares this list instance with its source.
        /// </summary>
        public System.Collections.Generic.List<string> ComponentUnique
        {
            get;
            set;
        }

        public System.Collections.Generic.List<AlternativeSolution> AlternativeGroup
        {
            get;
            set;
        }

        public Type Type
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the most derived types requested across merged and redirected descriptors. It is
        /// empty when only object or no type was requested.
        /// </summary>
        public ReadOnlyCollection<Type> AllRequestedTypes
        {
            get;
            set;
        }


        public string LocalName
        {
            get;
            private set;
        }


        public string OwnerLocator
        {
            get;
            private set;
        }

        /// <summary>
        /// Assigning non-null hands matching to the expression. Assigning null stores null and
        /// leaves IsList as it was.
        /// </summary>
        public ResourceExpression Expression
        {
            get { return (m_resourceExpression); }
            set
            {
                m_resourceExpression = value;
                if (value != null) // then the list is overruled
                    IsList = false;
            }
        }

        public string UserFriendlyMessage
        {
            get;
            set;
        }

        /// <summary>
        /// True while CompatibleEquipment governs matching, false once an expression does.
        /// </summary>
        private bool IsList
        {
            get;
            set;
        }

        public ResourceKind ResourceKind
        {
            get;
            private set;
        }

        public CompatibleEquipments CompatibleEquipment
        {
            get
            {
                return m_compatibleEquipment;
            }
        }

        public AttributeCollection AdditionalAttributes
        {
            get { return m_additionalAttributes; }
        }

        /// <summary>
        /// Checks only the leading bracket, because the full constructor normalizes any bracketed
        /// name to start with one.
        /// </summary>
        public bool HasAcquisitionProperty
        {
            get { return (AcquisitionName.StartsWith("[")); }
        }

        /// <summary>
        /// "[Gain]" gives "Gain". A name without a leading bracket gives null.
        /// </summary>
        public string AcquisitionPropertyName
        {
            get { return !HasAcquisitionProperty ? null : AcquisitionName.Trim(new Char[] { '[', ']' }); }
        }


        /// <summary>
        /// Holds earlier descriptors: the redirect constructor appends its source, and the merge
        /// constructor joins both sources' histories. It is empty for a descriptor built directly.
        /// </summary>
        [TypeConverter(typeof(HistoryConverter))]
        public ResourceDescriptor[] History
        {
            get { return m_history; }
        }

      
        /// <summary>
        /// A null side yields the other side unchanged, with IsList untouched. Two lambdas over the
        /// same AssetDescriptorType become one. If either inner Expression is null, the result is
        /// null and IsList is set, so the equipment list governs.
        /// </summary>
        private ResourceExpression MergeResourceExpressions(ResourceExpression requirement1, ResourceExpression requirement2)
        {
            if (requirement1 == null)
                return requirement2;
            if (requirement2 == null)
                return requirement1;
            if ((requirement1.Expression != null) && (requirement2.Expression != null))
            {
                if (requirement1.AssetDescriptorType.Equals(requirement2.AssetDescriptorType))
                {
                    IsList = false;
                    // Both requirements must hold: the merged one gives the worse of the two matches, in the order CompatabilityMatch declares them (Complete first, None last).
                    System.Linq.Expressions.ParameterExpression asset = System.Linq.Expressions.Expression.Parameter(requirement1.Expression.Parameters[0].Type, "asset");
                    // Each match value is converted to int so that Math.Max(int, int) can pick
                    // one, and the chosen value is converted back to CompatabilityMatch. Both
                    // lambdas are invoked on one shared parameter, typed from requirement1's first
                    // parameter.
                    System.Linq.Expressions.Expression match1 = System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Invoke(requirement1.Expression, asset), typeof(int));
                    System.Linq.Expressions.Expression match2 = System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Invoke(requirement2.Expression, asset), typeof(int));
                    return new ResourceExpression(System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Call(
                        typeof(Math).GetMethod("Max", new[] { typeof(int), typeof(int) }), match1, match2), typeof(CompatabilityMatch)), asset), requirement1.AssetDescriptorType);
                }
                // Expressions over different asset descriptor types are rejected rather than
                // combined.
                throw new ArgumentException("The two Resource Requirements should have expression on same type to merge");
            }
            else
                if ((requirement1.Expression == null) && (requirement2.Expression == null))
                {
                    IsList = true;
                    return null;
                }
                else
            {
                    IsList = true;
                    return null;
            }
        }

        /// <summary>
        /// Asks the requestor first, then the UUT, whether it implements ICompatabilityMatcher.
        /// Each TryMatch receives the equipment list or the expression, chosen by IsList, and a
        /// false return passes the decision on. If no matcher answers, the expression or the
        /// equipment list evaluates the UUT directly, again chosen by IsList.
        /// </summary>
        public virtual CompatabilityMatch IsSupported(object requestor, AssetDescriptor uut)
        {
            ICompatabilityMatcher matcher = requestor as ICompatabilityMatcher;
            if (matcher != null)
            {
                CompatabilityMatch match = CompatabilityMatch.None;
                bool didWork = IsList ?
                    matcher.TryMatch(requestor, CompatibleEquipment, uut, out match) :
                    matcher.TryMatch(requestor, Expression, uut, out match);
                if (didWork)
                    return match;
            }
            ICompatabilityMatcher uutMatcher = uut as ICompatabilityMatcher;
            if (uutMatcher != null)
            {
                CompatabilityMatch match = CompatabilityMatch.None;
                bool didWork = IsList ?
                    uutMatcher.TryMatch(requestor, CompatibleEquipment, uut, out match) :
                    uutMatcher.TryMatch(requestor, Expression, uut, out match);
                if (didWork)
                    return match;
            }
            if (!IsList)
                return Expression.Evaluate(uut);
            else
                return CompatibleEquipment.Evaluate(uut);
        }

        /// <summary>
        /// Works like the AssetDescriptor overload, but only the requestor can act as a matcher
        /// before the manufacturer information is evaluated directly.
        /// </summary>
        public virtual CompatabilityMatch IsSupported(object requestor, ManufacturerInformation uutManufacturer)
        {
            ICompatabilityMatcher matcher = requestor as ICompatabilityMatcher;
            if (matcher != null)
            {
                CompatabilityMatch match = CompatabilityMatch.None;
                bool didWork = IsList ?
                    matcher.TryMatch(requestor, CompatibleEquipment, uutManufacturer, out match) :
                    matcher.TryMatch(requestor, Expression, uutManufacturer, out match);
                if (didWork)
                    return match;
            }
            if (!IsList)
                return Expression.Evaluate(uutManufacturer);
            else
                return CompatibleEquipment.Evaluate(uutManufacturer);
        }

        /// <summary>
        /// Lists each distinct model name of the matching assets once, in first-seen order. When an
        /// expression governs matching there is no list to read, so NotSupportedException is
        /// thrown.
        /// </summary>
        public string[] GetSupportedModels()
        {
            List<string> models = new System.Collections.Generic.List<string>();
            if (IsList)
            {
                foreach (CompatibleEquipment equipment in CompatibleEquipment.MatchingAssets)
                {
                    if (!models.Contains(equipment.Model))
                        models.Add(equipment.Model);
                }
                return (models.ToArray());
            }
            else
                throw new NotSupportedException();
        }

        #region Fields

        /// <summary>
        /// The initializers give empty defaults, which constructors overwrite. These readonly
        /// fields cannot be reassigned after construction.
        /// </summary>
        private readonly AttributeCollection m_additionalAttributes = new System.ComponentModel.AttributeCollection(new Attribute[0]);
        private readonly CompatibleEquipments m_compatibleEquipment = new CompatibleEquipments();
        private readonly ResourceDescriptor[] m_history = new ResourceDescriptor[0];
        private ResourceExpression m_resourceExpression;
        /// <summary>
        /// Built by IsEnabled on its first non-literal evaluation and kept for the descriptor's
        /// lifetime.
        /// </summary>
        private IExpressionEvaluator m_enabledExpressionEvaluator;
        #endregion
    }
}
