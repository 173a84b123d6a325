/*
 * Starts the built host as its own dotnet process on a new data folder and feeds it commands
 * through standard input. It then checks the printed scene, a clean exit within a minute, and that
 * the clock stopped at 1.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Survival.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheProgramBootsPrintsTheSceneAndObeysCommands()
        {
            var dir = TestData.NewDir();
            var host = Path.Combine(Path.GetDirectoryName(typeof(Host.HostGame).Assembly.Location), "Host.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{host}\" --data \"{dir}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine("tick 1");
                process.StandardInput.WriteLine("show");
                process.StandardInput.WriteLine("quit");
                // This tick comes after quit and must have no effect, so "time 2" never appears in
                // the output.
                process.StandardInput.WriteLine("tick 1");
                var output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(0, process.ExitCode);
                Assert.Contains("BtnNewGame (button)", output);
                Assert.Contains("time 1", output);
                Assert.DoesNotContain("time 2", output);
            }
        }
    }
}
