// Stand-in for the test executive's top-level test status service (not available here): it keeps the
// statuses with the library's TestStatusProvider and answers the operator's questions as an unattended
// run would: a test point that errors or fails is retried within its retry policy, and then the run goes on.
using System;
using Agilent.TMDeveloper.ComponentModel;
using Agilent.TMDeveloper.ComponentModel.Utility;

namespace Agilent.TMDeveloper.Host
{
    public class TestStatusService : TestStatusProvider, ITestStatusService
    {
        bool ITestStatusService.CheckOnError(object requestor, Exception exception, bool retry)
        {
            return retry;
        }

        bool ITestStatusService.CheckOnFail(object requestor, object description, bool retry)
        {
            return retry;
        }

        bool ITestStatusService.CheckOnFail(object requestor)
        {
            return false;
        }
    }
}
