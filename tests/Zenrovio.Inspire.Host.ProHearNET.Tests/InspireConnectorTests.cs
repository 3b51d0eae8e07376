using System;
using System.Reflection;
using Xunit;
using Zenrovio.Inspire.Host.ProHearNET;

namespace Zenrovio.Inspire.Host.ProHearNET.Tests
{
    public class InspireConnectorTests
    {
        [Theory]
        [InlineData("/other port")]
        [InlineData("/portname")]
        public void MainRefusesToRunOutsideTheHost(string commandLine)
        {
            string[] args = commandLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            MethodInfo main = typeof(InspireConnector).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);

            var ex = Assert.Throws<TargetInvocationException>(() => main.Invoke(null, new object[] { args }));
            Assert.IsType<ApplicationException>(ex.InnerException);
        }
    }
}
