using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Agilent.TMDeveloper.ComponentModel.Limits;
using Agilent.TMFramework.ComponentModel.Services.Utility;

namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Supplies the judgment components and the standards compliance set. Both come from a default
    /// configuration until Configure replaces them.
    /// </summary>
    public class JudgmentProvider : TmServiceComponent, IJudgmentService
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="JudgmentProvider"/> class.
        /// </summary>
        public JudgmentProvider()
        {
            // Initialize is virtual and called from the constructor, so an override runs before a
            // derived class's constructor body has set its own fields.
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="JudgmentProvider"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        protected JudgmentProvider(IServiceContainer container) 
            : base(container)
        {
            Initialize();
        }

        #endregion

        #region IJudgmentService Members

        /// <summary>
        /// Gets the standards compliance set.
        /// </summary>
        /// <value>The standards compliance set.</value>
        public StandardsComplianceSet StandardsComplianceSet
        {
            get
            {
                return m_standards;
            }
        }

        /// <summary>
        /// Configures the set of judgments and standards.
        /// </summary>
        /// <param name="judgments">The judgments.</param>
        /// <param name="standards">The standards.</param>
        public void Configure(IEnumerable<Judgment> judgments, StandardsComplianceSet standards)
        {
            // The judgments sequence is enumerated several times here and by AddRange, so a lazily
            // built sequence is evaluated on each pass.
            if (judgments.FirstOrDefault(i => i.JudgmentName == "Overall") == null)
            {
                throw new ArgumentException("At least one judgment must be named as Overall.");
            }

            // Overall is left out of the comparison, and names are sorted and de-duplicated first.
            // Order and repeated names do not matter, but the two name sets must match exactly.
            IEnumerable<string> judgmentNames = (from i in judgments where i.JudgmentName != "Overall" select i.JudgmentName).OrderBy(i => i).Distinct();
            IEnumerable<string> standardsCompliances = (from i in standards select i.Name).OrderBy(i => i).Distinct();

            if (!judgmentNames.SequenceEqual(standardsCompliances))
            {
                throw new ArgumentException("Judgment must hold the same standards compliances contained in the StandardsComplianceSet.");
            }

            // The clear happens only after both checks pass, so a rejected call leaves the
            // previous configuration in place.
            ClearConfiguration();
            m_judgments.AddRange(judgments);
            m_standards = standards;
        }

        /// <summary>
        /// Clears the service configuration.
        /// </summary>
        public void ClearConfiguration()
        {
            m_judgments.Clear();
            // After this, StandardsComplianceSet returns null and the judgment list is empty until
            // Configure or Initialize runs again.
            m_standards = null;
        }

        /// <summary>
        /// Gets a read only collection containing all available judgment components.
        /// </summary>
        /// <param name="requestor">The object requesting the collection.</param>
        /// <returns>A read only collection.</returns>
        public ReadOnlyCollection<Judgment> GetJudgmentComponents(object requestor)
        {
            // The wrapper reads the live list, so a later Configure or ClearConfiguration changes
            // what an already returned collection shows.
            return new ReadOnlyCollection<Judgment>(m_judgments);
        }

        #endregion

        #region Instance Support

        /// <summary>
        /// Gets the component service.
        /// </summary>
        /// <value>The component service.</value>
        private IComponentService ComponentService
        {
            get
            {
                if (m_componentService == null)
                {
                    // Only a non-null lookup is cached. A null result is looked up again on the
                    // next access.
                    m_componentService = (IComponentService)GetService(typeof(IComponentService));
                }
                return m_componentService;
            }
        }

        /// <summary>
        /// Initializes this instance using a default configuration.
        /// </summary>
        protected virtual void Initialize()
        {
            // Clearing first keeps a repeated Initialize from adding duplicate judgments.
            ClearConfiguration();

            // This entry supplies the Overall judgment that Configure also requires.
            m_judgments.Add(new ZeroGuardbandJudgment(StandardsCompliance.OverallCompliance));
            m_judgments.Add(new ZeroGuardbandJudgment(StandardsCompliance.CommercialCalibration));
            m_judgments.Add(new ZeroGuardbandJudgment(StandardsCompliance.ZeroGuardband));
            m_judgments.Add(new ExpandedUncertaintyGuardbandJudgment(StandardsCompliance.Expanded));
            m_judgments.Add(new ManagedRiskGuardbandJudgment(StandardsCompliance.ManagedRisk));

            m_standards = StandardsComplianceSet.StandardSet;
        }

        #endregion

        #region Instance Variables

        private List<Judgment> m_judgments = new List<Judgment>();       
        private StandardsComplianceSet m_standards;
        private IComponentService m_componentService;

        #endregion
    }
}
