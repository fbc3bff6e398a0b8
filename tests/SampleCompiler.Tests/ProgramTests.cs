/*
 * Runs the built SampleCompiler as a child process against a throwaway directory tree, then checks
 * its console summary and its broken-sample log. Each test instance lays out the tree with the
 * localroot.sh script and writes sample projects under SamplesDir with WriteSample. It then calls
 * RunProgram, which points the program at the tree through environment variables. Dispose removes
 * the tree afterwards. Run serves both setup and program launch, and it fails the test on any
 * nonzero exit code.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace SampleCompiler.Tests
{
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named directory.
        /// </summary>
        string m_szDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        string SamplesDir { get { return m_szDir + "/root\\private\\ue\\rsrc\\samples\\cs"; } }
        string LogFile { get { return m_szDir + "/root\\public\\raw\\bin\\AnyCPU\\BrokenSamples.log"; } }

        public ProgramTests()
        {
            string layout = Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/localroot.sh");
            Run(new ProcessStartInfo("bash", "\"" + layout + "\" \"" + m_szDir + "\""));
        }

        public void Dispose()
        {
            Directory.Delete(m_szDir, true);
        }

        void WriteSample(string name, string file, string code)
        {
            string dir = SamplesDir + "/" + name;
            // Taking the directory of the full file path creates nested folders, such as
            // Broken/Sub, when a file is given with a subpath.
            Directory.CreateDirectory(Path.GetDirectoryName(dir + "/" + file));
            File.WriteAllText(dir + "/" + name + ".csproj", "<Project />");
            File.WriteAllText(dir + "/" + file, code);
        }

        string Run(ProcessStartInfo startInfo)
        {
            startInfo.RedirectStandardOutput = true;
            using (Process p = Process.Start(startInfo))
            {
                // Reading all output before waiting keeps the child from blocking on a full pipe.
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
                return output;
            }
        }

        string RunProgram()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "SampleCompiler.dll") + "\"");
            startInfo.Environment["LocalRoot"] = m_szDir + "/root";
            startInfo.Environment["windir"] = m_szDir + "/windir";
            return Run(startInfo);
        }

        [Fact]
        public void LogsOnlyTheBrokenSampleWithItsErrors()
        {
            WriteSample("Game", "Program.cs", "class Program { static void Main() { } }");
            WriteSample("Library", "Library.cs", "public class Library { }");
            // The missing semicolon yields CS1002. Library has no Main, yet no CS5001 is expected,
            // so two of the three projects count as compiled.
            WriteSample("Broken", "Sub/Bad.cs", "class Bad { int x = 1 }");

            string output = RunProgram();

            Assert.Contains("Now Compiling Game.csproj", output);
            Assert.Contains("Now Compiling Broken.csproj", output);
            Assert.Contains("2/3 projects compiled successfully.", output);
            string log = File.ReadAllText(LogFile);
            Assert.Contains("Broken.csproj", log);
            Assert.Contains("CS1002:", log);
            Assert.DoesNotContain("CS5001", log);
            Assert.DoesNotContain("Game.csproj", log);
            Assert.DoesNotContain("Library.csproj", log);
        }

        [Fact]
        public void WritesNoLogWhenEverySampleCompiles()
        {
            WriteSample("Game", "Program.cs", "class Program { static void Main() { } }");

            Assert.Contains("1/1 projects compiled successfully.", RunProgram());
            Assert.False(File.Exists(LogFile));
        }

        [Fact]
        public void CountsNothingWithoutSamplesFolder()
        {
            // This delete is not recursive, so it relies on the layout leaving the samples folder
            // empty.
            Directory.Delete(SamplesDir);

            Assert.Contains("0/0 projects compiled successfully.", RunProgram());
        }
    }
}
