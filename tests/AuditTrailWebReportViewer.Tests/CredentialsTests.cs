/*
 * Checks how the project picks its report server and data source accounts, inside the test
 * process. Each test's constructor writes the platform key with an InstallationPath pointing at
 * the credential file under stubs/Platform. The tests then compare what ReportServer and
 * DBCredentials return with that file's accounts.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Microsoft.Win32;
using Xunit;

namespace AuditTrailWebReportViewer.Tests
{
    //The credentials rules, in this process, on a registry of the test's own
    public class CredentialsTests
    {
        /// <summary>
        /// Climbs five levels up from the build output. The trailing slash lets the second test
        /// append User_PW/DBUserInfo.crp by plain concatenation.
        /// </summary>
        private static readonly string platform = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/Platform/"));
        private readonly RegistryKey key;

        public CredentialsTests()
        {
            // Set before the first registry access, so Mono keeps this registry in a file under
            // the temp folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "AuditTrailTests.registry"));
            key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Security Systems\Platform");
            key.SetValue("InstallationPath", platform);
        }

        [Fact]
        public void ReportServerCredentialsFollowTheDomainFlag()
        {
            key.SetValue("ReportingServicesDomainEnabled", "False");
            NetworkCredential fixedAccount = ReportServer.GetReportServerCredentials().NetworkCredentials.GetCredential(new Uri("http://localhost/"), "Basic");
            Assert.Equal("report_viewer", fixedAccount.UserName);
            // The colon stays in the password because the credential reader splits the decrypted
            // text only at its first colon.
            Assert.Equal("Viewer:Pass2", fixedAccount.Password);
            key.SetValue("ReportingServicesDomainEnabled", "True");
            Assert.Same(CredentialCache.DefaultCredentials, ReportServer.GetReportServerCredentials().NetworkCredentials);
        }

        [Fact]
        public void DataSourceCredentialsComeFromTheCredentialFile()
        {
            var credentials = DBCredentials.GetCredentials().Single();
            Assert.Equal("AuditTrailDatasource", credentials.Name);
            Assert.Equal("audit_writer", credentials.UserId);
            Assert.Equal("Writer-Pass1", credentials.Password);

            string other = Path.Combine(Path.GetTempPath(), "AuditTrailTests.platform/");
            Directory.CreateDirectory(other + "User_PW");
            File.WriteAllLines(other + "User_PW/DBUserInfo.crp", File.ReadLines(platform + "User_PW/DBUserInfo.crp").Where(l => !l.StartsWith("LogbuchWriter=")));
            // xUnit builds a new instance for each test, so the constructor sets InstallationPath
            // back before the next test runs.
            key.SetValue("InstallationPath", other);
            Exception error = Assert.ThrowsAny<Exception>(() => DBCredentials.GetCredentials());
            Assert.Contains("LogbuchWriter", error.Message);
        }
    }
}
