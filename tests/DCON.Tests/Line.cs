/*
 * Starts DeviceSim.exe under mono with the devices.txt that sits beside the test assembly, from a
 * freshly emptied run-tests folder. It waits for the process to print "ready" and then makes that
 * folder the working folder of the test process. xUnit builds one instance for the "Line"
 * collection and shares it with every class marked [Collection("Line")]. Test parallelization is
 * off for the whole assembly, so those classes run one at a time against the one process.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DCON.Tests
{
    /// <summary>
    /// The serial lines of the tests: the device stand-in with the default data file, started in
    /// a run folder beside the program, which becomes the working folder (where COMn opens).
    /// </summary>
    public class Line : IDisposable
    {
        public static readonly string AppDir = Path.GetDirectoryName(typeof(Line).Assembly.Location);
        public static readonly string DataFile = Path.Combine(AppDir, "devices.txt");
        public static readonly string RunDir = Path.Combine(AppDir, "run-tests");
        private readonly Process sim;

        public Line()
        {
            // The folder is removed with its contents first, so files written by an earlier run
            // are gone.
            if (Directory.Exists(RunDir))
                Directory.Delete(RunDir, true);
            Directory.CreateDirectory(RunDir);
            // Set before the process starts, so the child inherits it along with the path given on
            // its command line.
            Environment.SetEnvironmentVariable("DCON_SIM_DATA", DataFile);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDir, "DeviceSim.exe") + "\" \"" + DataFile + "\"");
            psi.WorkingDirectory = RunDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            sim = Process.Start(psi);
            string line;
            // Lines before "ready" are skipped; null means standard output closed, that is, the
            // process ended without reaching "ready".
            while ((line = sim.StandardOutput.ReadLine()) != null && line != "ready")
            {
            }
            if (line == null)
                throw new InvalidOperationException("the device stand-in did not start: " + sim.StandardError.ReadToEnd());
            // Changed only after start-up succeeded, so a failed start leaves the working folder
            // as it was.
            Environment.CurrentDirectory = RunDir;
        }

        public void Dispose()
        {
            // Standard input is closed first; if the process has not exited within 5000 ms it is
            // killed.
            sim.StandardInput.Close();
            if (!sim.WaitForExit(5000))
                sim.Kill();
        }
    }

    [CollectionDefinition("Line")]
    public class LineCollection : ICollectionFixture<Line>
    {
    }
}
