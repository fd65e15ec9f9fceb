using System;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using Agilent.TMFramework.ComponentModel;
using Agilent.TMDeveloper.ComponentModel;

using Agilent.TMDeveloper.ComponentModel.Exceptions;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMDeveloper.ComponentModel.Utility;

using System.Collections.Generic;

namespace Agilent.TMDeveloper.ComponentModel.Limits
{
  /// <summary>
  /// A base class for limit components to derive from.
  /// </summary>
  [TmComponentCategory("Limit")]
  [ToolboxBitmap(typeof(Limit), "Limits.Limit.bmp")]
  public abstract class Limit : TmComponent
  {
    /// <summary>
    /// Both services are resolved lazily through GetService and cached once found.
    /// </summary>
    private IResultsService m_resultService;
    private IRunInfoService m_RunInfoService;

    private bool m_addToResults = true;
    /// <summary>
    /// The outcome starts as NotRun, and InitializeProperties resets it to NotRun.
    /// </summary>
    private Outcome m_outcome = Outcome.NotRun;

    /// <summary>
    /// Holds the decoration attributes for the result value.
    /// </summary>
    protected Decorations m_decorations = new Decorations();

    /// <summary>
    /// The resulting object being checked.
    /// </summary>
    protected object m_result;

    /// <summary>
    /// Indicates whether the limit is used within a table.
    /// </summary>
    protected bool InTable;

    /// <summary>
    /// Maintain a copy of the attribute decorations for the underlying component.
    /// </summary>
    protected List<Attribute> DecorationAttribute = new List<Attribute>();

    /// <summary>
    /// Initializes a new instance of the Limit class.
    /// </summary>
    /// <param name="container">The container that this Limit will be added to.</param>
    protected Limit(IContainer container)
      : base(container)
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the Limit class.
    /// </summary>
    protected Limit()
    {
      Initialize();
    }


    /// <summary>
    /// Initialize the Limit object, updates the Locator string appropriately so that it is full 
    /// Asset parent relative locator. This will be for lazy checking limit's Locator property
    /// </summary>
    private void Initialize()
    {
      // A relative Locator is made absolute under LocatorRoot at construction; an absolute one is
      // left unchanged.
      if (LocatorManipulator.IsRelativeLocator(Locator))
      {
        Locator = LocatorManipulator.CombineLocators(LocatorManipulator.LocatorRoot, Locator);
      }
    }

    /// <summary>
    /// The result of the Check function.
    /// </summary>
    [Browsable(false)]
    public virtual Outcome Outcome
    {
      get { return m_outcome; }
    }

    /// <summary>
    /// A enum for setting when to Publish.
    /// </summary>
    [RuntimeBrowsable(false)]
    [Obsolete("Use the AddToResults property.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Description("The publish action for the Limits")]
    public virtual PublishType Publish
    {
      // Assigning any value other than Nothing sets AddToResults, so reading back only ever yields
      // AddOnly or Nothing.
      get { return AddToResults == false ? PublishType.Nothing : PublishType.AddOnly; }
      set { AddToResults = (value == PublishType.Nothing) ? false : true; }
    }

    /// <summary>
    /// Flag that controls if the result is to be published.
    /// </summary>
    [DefaultValue(true)]
    [RuntimeBrowsable(false)]
    [Description("The publish action for this Limit.")]
    public virtual bool AddToResults
    {
      get { return m_addToResults; }
      set { m_addToResults = value; }
    }

    /// <summary>
    /// Gets\sets a result of this object.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object Result
    {
      get { return m_result; }
      set { m_result = value; }
    }

    /// <summary>
    /// A container holding decoration attributes for a value.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(typeof(Decorations), "")]
    [Description("A container holding decoration attributes for a value.")]
    [RuntimeBrowsable(false)]
    public Decorations Decorations
    {
      get { return m_decorations; }
      set { m_decorations = value; }
    }

    #region Callbacks
    /// <summary>
    /// Returns the "Results" service
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [RuntimeBrowsable(false)]
    protected IResultsService ResultsService
    {
      get
      {
        // A null from GetService is not cached, so the lookup is retried on the next access and
        // callers can still get null.
        if (m_resultService == null)
        {
          m_resultService = (IResultsService)(GetService(typeof(IResultsService)));
        }
        return m_resultService;
      }
    }

    /// <summary>
    /// Returns the "Run Info" service
    /// </summary>
    [RuntimeBrowsable(false)]
    protected IRunInfoService RunInfoService
    {
      get
      {
        if (m_RunInfoService == null)
        {
          m_RunInfoService = (IRunInfoService)(GetService(typeof(IRunInfoService)));
        }
        return m_RunInfoService;
      }
    }
    #endregion

    #region Methods
    /// <summary>
    /// This method will be overidden to perform the check.
    /// This should also set the Result.
    /// </summary>
    protected abstract void UserCheck();

    /// <summary>
    /// This method will be overidden to perfrom publishing.
    /// </summary>
    protected abstract void UserPublishResults();

    /// <summary>
    /// Check if the left variable is less than the right variable.
    /// </summary>
    /// <param name="leftSideVariable">Left Side Variable.</param>
    /// <param name="rightSideVariable">Right Side Variable.</param>
    /// <returns>Returns true if leftSideVariable is less than rightSideVariable.</returns>
    protected static bool IsLessThan(IComparable leftSideVariable, IComparable rightSideVariable)
    {
      return (Compare(leftSideVariable, rightSideVariable) < 0);
    }

    /// <summary>
    /// Check if the left variable is less than or equal than the right variable.
    /// </summary>
    /// <param name="leftSideVariable">Left Side Variable.</param>
    /// <param name="rightSideVariable">Right Side Variable.</param>
    /// <returns>Returns true if leftSideVariable is less than or equal than rightSideVariable.</returns>
    protected static bool IsLessThanOrEqualTo(IComparable leftSideVariable, IComparable rightSideVariable)
    {
      return (Compare(leftSideVariable, rightSideVariable) <= 0);
    }

    /// <summary>
    /// Check if the left variable is greater than the right variable.
    /// </summary>
    /// <param name="leftSideVariable">Left Side Variable.</param>
    /// <param name="rightSideVariable">Right Side Variable.</param>
    /// <returns>Returns true if leftSideVariable is greater than rightSideVariable.</returns>
    protected static bool IsGreaterThan(IComparable leftSideVariable, IComparable rightSideVariable)
    {
      return (Compare(leftSideVariable, rightSideVariable) > 0);
    }

    /// <summary>
    /// Check if the left variable is greater than or equal to the right variable.
    /// </summary>
    /// <param name="leftSideVariable">Left Side Variable.</param>
    /// <param name="rightSideVariable">Right Side Variable.</param>
    /// <returns>Returns true if leftSideVariable is greater than or equal to rightSideVariable.</returns>
    protected static bool IsGreaterThanOrEqualTo(IComparable leftSideVariable, IComparable rightSideVariable)
    {
      return (Compare(leftSideVariable, rightSideVariable) >= 0);
    }

    /// <summary>
    /// Check if the left variable is equal to the right variable.
    /// </summary>
    /// <param name="leftSideVariable">Left Side Variable.</param>
    /// <param name="rightSideVariable">Right Side Variable.</param>
    /// <returns>Returns true if leftSideVariable is equal to rightSideVariable.</returns>
    protected static bool IsEqualTo(IComparable leftSideVariable, IComparable rightSideVariable)
    {
      return (Compare(leftSideVariable, rightSideVariable) == 0);
    }

    /// <summary>
    /// Compares left variable to right variable with automatic type promotion
    /// of numeric types. This function will try to promote both
    /// left and right variable to the most capable numeric type.
    /// </summary>
    /// <param name="a">Left Variable</param>
    /// <param name="b">Right Variable</param>
    /// <returns>
    /// 0 if both variables are equal in logical value
    /// a negative value if left side variable is less than right side variable
    /// a positive value if left side variable is greater than right side variable
    /// </returns>
    protected static int Compare(object a, object b)
    {
      // Null operands throw before the try block, so they are not wrapped in TmException.
      if ((a == null) ||
          (b == null))
        throw new Exception();
      // Non-numeric values go to Comparer.Default, which compares strings using the current
      // culture.
      try
      {
        // Primitives of the same type, including bool and char, compare directly through their own
        // CompareTo.
        TypeCode tca = System.Type.GetTypeCode(a.GetType());
        TypeCode tcb = System.Type.GetTypeCode(b.GetType());

        // If a is primitive and both are of the same type, then do the comparison.
        if (a.GetType().IsPrimitive & (tca == tcb))
        {
          return ((IComparable)a).CompareTo(b);
        }

        // We now need to check to see if a and b are different numeric types or
        // if they are of a non-numeric type.

        // First we need to promote them.
        if (tca >= TypeCode.SByte &&
          tca <= TypeCode.Decimal &&
          tcb >= TypeCode.SByte &&
          tcb <= TypeCode.Decimal)
        {
          // TypeCode values rise from SByte to Decimal, so the larger code is the wider type. For
          // example, int and double compare as Double. int -1 against uint 5 picks UInt32 and then
          // Decimal by the rule below, giving -1 < 5.
          TypeCode comparesAs = ((int)tca > (int)tcb) ? tca : tcb;

          // An unsigned type cannot hold a negative signed value, so compare as Decimal.
          if (comparesAs == TypeCode.Byte || comparesAs == TypeCode.UInt16 ||
              comparesAs == TypeCode.UInt32 || comparesAs == TypeCode.UInt64)
            comparesAs = TypeCode.Decimal;

          // ChangeType can throw, for example when a double NaN or a value outside decimal range
          // is converted to Decimal. That failure is reported as TmException.
          object newA = System.Convert.ChangeType(a,
              comparesAs, System.Globalization.CultureInfo.InvariantCulture);

          object newB = System.Convert.ChangeType(b,
              comparesAs, System.Globalization.CultureInfo.InvariantCulture);

          return ((IComparable)newA).CompareTo(newB);
        }
        // We're dealing with a non-numeric type
        return System.Collections.Comparer.Default.Compare(a, b);
      }
      catch (Exception ex)
      {
        // Any failure, including Comparer.Default throwing for mismatched non-numeric types such
        // as char against int, surfaces as TmException with the original as inner exception.
        throw new TmException(string.Format("Error while limit comparing '{0}' and '{1}'.", a, b), ex);
      }
    }

    /// <summary>
    /// Tries to change Object a to a Double and returns it 
    /// </summary>
    /// <param name="a">object a</param>
    /// <returns>double result</returns>
    protected static double PromoteToDouble(object a)
    {
      if (a == null)
        throw new Exception();

      if (a is double)
        return (double)a;

      try
      {
        TypeCode ta = System.Type.GetTypeCode(a.GetType());
        // Only SByte through Double is converted, so Decimal and non-numeric values are rejected.
        // The exception thrown here is caught below and wrapped a second time.
        if (ta >= TypeCode.SByte && ta <= TypeCode.Double)
          return (double)System.Convert.ChangeType(a,
            TypeCode.Double,
            System.Globalization.CultureInfo.InvariantCulture);

        throw new Exception(string.Format("Error, cannot convert {0} to double", a));
      }
      catch (System.Exception ex)
      {
        throw new Exception(string.Format("Error, cannot convert {0} to double", a), ex);
      }
    }

    /// <summary>
    /// Resets the properties to their initial values.
    /// </summary>
    protected override void InitializeProperties()
    {
      // Outcome and AddToResults are reset before the base class resets its own properties.
      SetOutcome(Outcome.NotRun);
      m_addToResults = true;
      base.InitializeProperties();
    }

    /// <summary>
    /// A inherited Limit may need to set the outcome.
    /// </summary>
    /// <param name="outcome">A Outcome.</param>
    protected void SetOutcome(Outcome outcome)
    {
      m_outcome = outcome;
    }

    #endregion

    #region Methods used by implementer
    /// <summary>
    /// Verifies that the Result and compareValues input are both
    /// 1D arrays and of the same size.
    /// </summary>
    /// <param name="compareValues">CompareValues array to be checked against.</param>
    protected void ValidateComparisonArray(Array compareValues)
    {
      Array arrResults = m_result as Array;

      // Result must be an array; when it is not, its type name goes into the message.
      if (arrResults == null)
        throw new ArgumentException(string.Format(
            Properties.Resources.Culture,
            Properties.Resources.InvalidArraySize,
            "Result",
            m_result.GetType().FullName));

      // Both arrays must be one-dimensional, so CompareArraySize has only dimension 0 left to
      // compare.
      if (compareValues.Rank != 1 ||
          arrResults.Rank != 1)
        throw new ArgumentException(string.Format(
            Properties.Resources.Culture,
            Properties.Resources.InvalidArraySize,
            "Result",
            compareValues.GetType().FullName));
      if (CompareArraySize((m_result as Array), compareValues) == false)
        throw new ArgumentException(string.Format(
            Properties.Resources.Culture,
            Properties.Resources.InvalidArraySize,
            "Result",
            compareValues.GetType().FullName));
    }

    /// <summary>
    /// Checks to see if two arrays are of the same size.
    /// </summary>
    /// <param name="array1">First array to compare</param>
    /// <param name="array2">Second array to compare</param>
    /// <returns>true if size is the same, false otherwise.</returns>
    protected static bool CompareArraySize(Array array1, Array array2)
    {
      // Arrays match only when the rank and every dimension length agree; lower bounds are not
      // compared.
      if (array1.Rank != array2.Rank)
        return false;
      for (int index = 0; index < array1.Rank; ++index)
      {
        if (array1.GetLength(index) != array2.GetLength(index))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Handles the two sided comparison.
    /// </summary>
    /// <param name="twoSidedComparison">An enum for the type of comparisons to do.</param>
    /// <param name="resultObject">An dynamic object to compare.</param>
    /// <param name="minObject">A dynamic min value.</param>
    /// <param name="maxObject">A dynamic max value.</param>
    /// <returns>Outcome of the limit.</returns>
    protected static Outcome DoTwoSidedComparison(TwoSidedComparisonType twoSidedComparison, object resultObject, object minObject, object maxObject)
    {
      // min, max and result must each implement IComparable, or a TestException is thrown. min and
      // max are checked before the result.
      Outcome outcome = Outcome.NotRun;
      IComparable minComp = minObject as IComparable;

      if (minComp == null)
      {
        TestException ex = new TestException(string.Format(Properties.Resources.Culture,
            Properties.Resources.LimitCompareValueTypeNotSupported,
            minObject.GetType().FullName));
        throw ex;
      }

      IComparable maxComp = maxObject as IComparable;

      if (maxComp == null)
      {
        TestException ex = new TestException(string.Format(Properties.Resources.Culture,
            Properties.Resources.LimitCompareValueTypeNotSupported,
            maxObject.GetType().FullName));
        throw ex;
      }

      IComparable comp = resultObject as IComparable;

      if (comp == null)
      {
        TestException ex = new TestException(string.Format(Properties.Resources.Culture,
            Properties.Resources.LimitResultTypeNotSupported,
            resultObject.GetType().FullName));
        throw ex;
      }

      switch (twoSidedComparison)
      {
        case TwoSidedComparisonType.Exclusive:

          // Both bounds are excluded: with min 1 and max 5, the values 1 and 5 fail and 3 passes.
          if (IsLessThan(minComp, comp) && IsLessThan(comp, maxComp))
          {
            outcome = Outcome.Pass;
          }
          else
          {
            outcome = Outcome.Fail;
          }
          break;

        case TwoSidedComparisonType.Inclusive:

          // Both bounds are included: with min 1 and max 5, the values 1 and 5 both pass.
          if (IsLessThanOrEqualTo(minComp, comp) && IsLessThanOrEqualTo(comp, maxComp))
          {
            outcome = Outcome.Pass;
          }
          else
          {
            outcome = Outcome.Fail;
          }
          break;

        case TwoSidedComparisonType.MinExclusiveMaxInclusive:

          if (IsLessThan(minComp, comp) && IsLessThanOrEqualTo(comp, maxComp))
          {
            outcome = Outcome.Pass;
          }
          else
          {
            outcome = Outcome.Fail;
          }
          break;

        case TwoSidedComparisonType.MinInclusiveMaxExclusive:

          if (IsLessThanOrEqualTo(minComp, comp) && IsLessThan(comp, maxComp))
          {
            outcome = Outcome.Pass;
          }
          else
          {
            outcome = Outcome.Fail;
          }
          break;

        default:
          // A comparison type not listed above behaves as Inclusive.
          if (IsLessThanOrEqualTo(minComp, comp) && IsLessThanOrEqualTo(comp, maxComp))
          {
            outcome = Outcome.Pass;
          }
          else
          {
            outcome = Outcome.Fail;
          }
          break;
      }
      return outcome;
    }

    /// <summary>
    /// Handles the single sided comparison.
    /// </summary>
    /// <param name="singleSidedComparison">An enum for the type of comparisons to do.</param>
    /// <param name="resultObject">An dynamic object to compare.</param>
    /// <param name="compareValueObject">A dynamic compareValueObject value.</param>
    /// <returns>Outcome of the limit.</returns>
    protected static Outcome DoSingleSidedComparison(SingleSidedComparisonType singleSidedComparison, object resultObject, object compareValueObject)
    {
      IComparable comp = resultObject as IComparable;
      if (comp == null)
      {
        TestException ex = new TestException(string.Format(Properties.Resources.Culture,
            Properties.Resources.LimitResultTypeNotSupported,
            resultObject.GetType().FullName));
        throw ex;
      }

      IComparable compareValueComp = compareValueObject as IComparable;
      if (compareValueComp == null)
      {
        TestException ex = new TestException(string.Format(Properties.Resources.Culture,
            Properties.Resources.LimitCompareValueTypeNotSupported,
            compareValueObject.GetType().FullName));
        throw ex;
      }

      // The outcome starts at Fail, so each case only needs to set Pass.
      Outcome outcome = Outcome.Fail;
      switch (singleSidedComparison)
      {
        case SingleSidedComparisonType.LessThan:

          if (IsLessThan(comp, compareValueComp))
          {
            outcome = Outcome.Pass;
          }
          break;

        case SingleSidedComparisonType.LessThanOrEqual:

          if (IsLessThanOrEqualTo(comp, compareValueComp))
          {
            outcome = Outcome.Pass;
          }
          break;

        case SingleSidedComparisonType.GreaterThan:

          if (IsGreaterThan(comp, compareValueComp))
          {
            outcome = Outcome.Pass;
          }
          break;

        case SingleSidedComparisonType.GreaterThanOrEqual:

          if (IsGreaterThanOrEqualTo(comp, compareValueComp))
          {
            outcome = Outcome.Pass;
          }
          break;

        default:
          // A comparison type not listed above tests equality using the numeric promotion of
          // Compare, so int 3 equals double 3.0.
          if (IsEqualTo(compareValueComp, comp))
          {
            outcome = Outcome.Pass;
          }
          break;
      }

      return outcome;
    }

    #endregion

    #region Check Members

    /// <summary>
    /// Executes the limit.
    /// </summary>
    /// <returns>Outcome of the limit.</returns>
    public virtual Outcome Check()
    {
      try
      {
        // The component moves to Running before UserCheck. The outcome reflects only what
        // UserCheck sets through SetOutcome and otherwise keeps its previous value.
        this.TransitionTo(TmComponentState.Running);
        this.UserCheck();

        // Publishing runs only after UserCheck succeeds and only when AddToResults is true.
        if (AddToResults == true)
        {
          doPublish();
        }
      }
      catch (Exception ex)
      {
        // When HandleException returns false, the exception is swallowed and the current outcome
        // is returned unchanged.
        if (HandleException(ex) == true)
        {
          throw;
        }
      }
      return m_outcome;
    }

    private void doPublish()
    {
      // The steps run in the order Open, UserPublishResults, Publish. A failure at any step skips
      // the rest and goes to HandleException.
      try
      {
        // Open the result service for write
        ResultsService.Open(this, LocatorManipulator.GetFinalValue(this.Locator), "Limit", this.Decorations.AllDecorations);

        // This function is a pure virtual which will be implemented by the respective limit
        UserPublishResults();

        // Publish the result
        ResultsService.Publish(this);
      }
      catch (Exception ex)
      {
        // An exception rethrown here reaches the catch in Check, where HandleException sees it a
        // second time.
        if (HandleException(ex) == true)
        {
          throw;
        }
      }
    }
    /// <summary>  
    /// Executes the limit.
    /// </summary>
    /// <param name="result">An dynamic result to assign to the Result property.</param>
    /// <returns>Outcome of the limit.</returns>
    public virtual Outcome Check(object result)
    {
      // Result is assigned before Check so that UserCheck sees it, and it stays set afterwards.
      m_result = result;
      return this.Check();
    }

    #endregion
  }
}
