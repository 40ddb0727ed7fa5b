using System;
using Xunit;

namespace TestLibrary.Tests
{
    /// <summary>
    /// Runs against the sc.exe found on PATH, the stand-in in stubs/ when run as the README says.
    /// </summary>
    public class WindowsServiceHelperTests
    {
        // Only the low 8 bits of an exit code survive outside Windows.
        private const int ServiceDoesNotExist = 1060 & 0xFF;

        [Fact]
        public void CreateStartStopDeleteReturnZeroInTurn()
        {
            string serviceName = "TestLibraryTests" + Guid.NewGuid().ToString("N");

            Assert.Equal(0, WindowsServiceHelper.CreateWindowsService(serviceName, "/opt/TestService.exe"));
            Assert.Equal(0, WindowsServiceHelper.StartWindowsService(serviceName));
            Assert.Equal(0, WindowsServiceHelper.StopWindowsService(serviceName));
            Assert.Equal(0, WindowsServiceHelper.DeleteWindowsService(serviceName));
            Assert.Equal(ServiceDoesNotExist, WindowsServiceHelper.StartWindowsService(serviceName));
        }

        [Fact]
        public void NameAndBinPathWithQuotesAndSpacesReachScWhole()
        {
            string serviceName = "Test \"Library\" " + Guid.NewGuid().ToString("N") + "\\";

            Assert.Equal(0, WindowsServiceHelper.CreateWindowsService(serviceName, "\"/opt/my svc/TestService.exe\" --run"));
            Assert.Equal(0, WindowsServiceHelper.StartWindowsService(serviceName));
            WindowsServiceHelper.DeleteWindowsService(serviceName);
        }
    }
}
