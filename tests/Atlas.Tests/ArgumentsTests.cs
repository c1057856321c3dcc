/*
 * Checks that a switch is found with a leading dash, double dash or slash in any letter case, and
 * that its value comes from the next argument or from after an equals sign.
 */
using SELDAVEX.Common.DatabaseInterface.ZenmeTo.Extensions;
using Xunit;

namespace Atlas.Tests
{
    public class ArgumentsTests
    {
        [Fact]
        public void SwitchesTakeDashDoubleDashOrSlashAndIgnoreCase()
        {
            Assert.True(new Arguments(new[] { "ZALNERO.exe", "-ABRIS" }).Contains("ABRIS"));
            Assert.True(new Arguments(new[] { "ZALNERO.exe", "--Ep" }).Contains("ep"));
            Assert.True(new Arguments(new[] { "ZALNERO.exe", "/vng" }).Contains("VNG"));

            var arguments = new Arguments(new[] { "ZALNERO.exe", "/CSVV", "x", "-te=1" });
            Assert.Equal("x", arguments["csvv"]);
            Assert.Equal("1", arguments["TE"]);
            // A switch that was not given is absent, even when other switches carry values.
            Assert.False(arguments.Contains("assr"));
        }
    }
}
