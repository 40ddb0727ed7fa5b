/*
 * Holds the fixed version, service name and executable file name as static read-only strings.
 */
namespace TestLibrary
{
    public static class ApplicationEnvironment
    {
        public static readonly string Version = "V1.0.0";

        public static readonly string ServiceName = "TestService";

        public static readonly string ServiceFileName = "TestService.exe";
    }
}
