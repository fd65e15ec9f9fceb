// Stand-in for the test executive (not available here): builds the service manager that the
// components find as their default provider and adds the host services to it.
using System;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Connections;
using Agilent.TMFramework.ComponentModel;

namespace Agilent.TMDeveloper.Host
{
    /// <summary>The host's services, as a test executive would hand them to the components.</summary>
    public class StandInHost : IDisposable
    {
        public StandInHost()
        {
            ServiceManager = new BaseServiceManager();
            Results = new ResultsService();
            Environment = new TestEnvironmentService();
            Components = new ComponentService();
            Statuses = new TestStatusService();
            ResourceNames = new ResourceNameService();
            UI = new UIService();
            DriverAnalysis = new DriverAnalysisService();
            Sessions = new DriverSessionService();
            IO = new IOService(Sessions);
            Assets = new AssetInformationService();
            AssetDescriptors = new AssetDescriptorService();
            Data = new TmDataService();
            CalibrationData = new CalibrationDataService();
            Filters = new FilterProvider(AssetDescriptors);
            ServiceManager.AddService(typeof(IResultsService), Results);
            ServiceManager.AddService(typeof(ITestEnvironmentService), Environment);
            ServiceManager.AddService(typeof(IComponentService), Components);
            ServiceManager.AddService(typeof(ITestStatusService), Statuses);
            ServiceManager.AddService(typeof(IResourceNameService), ResourceNames);
            ServiceManager.AddService(typeof(IUIService), UI);
            ServiceManager.AddService(typeof(IDriverAnalysisService), DriverAnalysis);
            ServiceManager.AddService(typeof(IDriverSessionService), Sessions);
            ServiceManager.AddService(typeof(IIOService), IO);
            ServiceManager.AddService(typeof(IAssetInformationService), Assets);
            ServiceManager.AddService(typeof(IAssetDescriptorService), AssetDescriptors);
            ServiceManager.AddService(typeof(ITmDataService), Data);
            ServiceManager.AddService(typeof(ICalibrationDataService), CalibrationData);
            ServiceManager.AddService(typeof(IFilterProvider), Filters);
        }

        public BaseServiceManager ServiceManager { get; private set; }
        public ResultsService Results { get; private set; }
        public TestEnvironmentService Environment { get; private set; }
        public ComponentService Components { get; private set; }
        public TestStatusService Statuses { get; private set; }
        public ResourceNameService ResourceNames { get; private set; }
        public UIService UI { get; private set; }
        public DriverAnalysisService DriverAnalysis { get; private set; }
        public DriverSessionService Sessions { get; private set; }
        public IOService IO { get; private set; }
        public AssetInformationService Assets { get; private set; }
        public AssetDescriptorService AssetDescriptors { get; private set; }
        public TmDataService Data { get; private set; }
        public CalibrationDataService CalibrationData { get; private set; }
        public FilterProvider Filters { get; private set; }

        public void Dispose()
        {
            ServiceManager.Dispose();
        }
    }
}
