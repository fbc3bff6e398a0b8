/*
 * Finds every .csproj file under the samples folder of a local source root, compiles each
 * project's folder with the platform C# compiler and reports how many built. RecurseForProjects
 * does the work: BaseRecurse gathers paths, one compiler process runs per project, and its
 * standard output is split into error codes and descriptions stored on a SampleProject. Main then
 * counts the projects whose CompilesSuccessfully is false. If any fail, it writes each failing
 * project's errors to a log under the same root.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

namespace SampleCompiler
{
    class Program
    {
        /// <summary>
        /// Appended to the local root to form the folder searched for projects.
        /// </summary>
        static string m_szSamplesDirSlice = "\\private\\ue\\rsrc\\samples\\cs";
        /// <summary>
        /// Appended to the windir environment variable to locate the compiler executable.
        /// </summary>
        static string m_szCSCCompiler = "\\Microsoft.NET\\Framework\\v2.0.50727\\csc.exe";

        static void Title()
        {
            Console.WriteLine("\nXSamples Automatic Sample Compile Tester");
            Console.WriteLine("Alex Sample, Contoso, 2006");
            Console.WriteLine("---------------------------------\n");
        }

        static void Main(string[] args)
        {
            Title();


            // When LocalRoot is unset, a fixed root-relative path is used, so the samples folder,
            // references and log all resolve against the current drive.
            string localroot = Environment.GetEnvironmentVariable("LocalRoot");
            if (null == localroot)
            {
                localroot = "\\xnasrc\\main";
            }
            string samplesDir = localroot + m_szSamplesDirSlice;

            List<SampleProject> allProjs = new List<SampleProject>();

            RecurseForProjects(samplesDir, localroot, allProjs);

            // Counts projects with at least one recorded error; e.g. 5 found with 2 broken prints
            // 3/5.
            int nBroken = 0;
            foreach (SampleProject proj in allProjs)
            {
                if (!proj.CompilesSuccessfully())
                {
                    nBroken++;
                }
            }

            Console.WriteLine("\n\n---RESULTS---");
            Console.WriteLine((allProjs.Count - nBroken) + "/" + allProjs.Count + " projects compiled successfully.");
            if (nBroken > 0)
            {
                // The log is created only when something failed; it is overwritten each run
                // (append is false) and written as ASCII.
                string fileName = localroot + "\\public\\raw\\bin\\AnyCPU\\BrokenSamples.log";
                StreamWriter sw = new StreamWriter(fileName, false, new ASCIIEncoding());
                sw.WriteLine("Failing Samples:");
                foreach (SampleProject proj in allProjs)
                {
                    if (!proj.CompilesSuccessfully())
                    {
                        sw.WriteLine("\n\n================================================================================");
                        sw.WriteLine(proj.FriendlyName);
                        sw.WriteLine("================================================================================\n");

                        foreach (CodeBreak cBreak in proj.CodeBreaks)
                        {
                            sw.WriteLine(cBreak.Code + ":" + cBreak.Desc);
                        }
                    }
                }
                sw.Flush();
                sw.Close();
                Console.WriteLine("Details written to " + fileName);
            }

            Console.WriteLine("Have A Nice Day");
        }

        /// <summary>
        /// Builds one SampleProject per .csproj found below basepath, compiles that project's
        /// folder, records its non-ignored errors and appends it to toAddTo in discovery order.
        /// </summary>
        static void RecurseForProjects(string basepath, string localroot, List<SampleProject> toAddTo)
        {
            List<string> projectPaths = new List<string>();

            BaseRecurse(basepath, "*.csproj", projectPaths);

            foreach (string path in projectPaths)
            {
                SampleProject proj = new SampleProject(path);
                Console.WriteLine("Now Compiling " + proj.FriendlyName);


                BaseRecurse(new FileInfo(path).Directory.FullName, "*.cs", proj.m_lAllCodeFilesPaths);
                
                // populate the code breaks list
                ProcessStartInfo startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("windir") + m_szCSCCompiler);
                // /recurse:*.cs compiles every .cs file below the working directory, which is the
                // project's folder, so sources are taken from disk rather than from the project
                // file; both references point into the local root's binary folder.
                startInfo.Arguments = "/recurse:*.cs /reference:\"" + localroot + "\\public\\raw\\bin\\AnyCPU\\Microsoft.Xna.Framework.dll"
                    + "\" /reference:\"" + localroot + "\\public\\raw\\bin\\AnyCPU\\Microsoft.Xna.Framework.Game.dll\"";
                startInfo.WorkingDirectory = new FileInfo(path).Directory.FullName;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.UseShellExecute = false;
                using (Process comp = Process.Start(startInfo))
                {
                    // All output is read before WaitForExit, and only standard output is parsed
                    // for errors.
                    string lResults = comp.StandardOutput.ReadToEnd();
                    comp.WaitForExit();
                    // E.g. "a.cs(3,5): error CS0103: Name not found" splits into "a.cs(3,5): " and
                    // "CS0103: Name not found", so more than one piece means at least one error
                    // was reported.
                    string[] lErrorChunks = lResults.Split(new string[]{"error "}, StringSplitOptions.RemoveEmptyEntries);
                    if (lErrorChunks.Length > 1)
                    {
                        foreach (string chunk in lErrorChunks)
                        {
                            // The first piece is the text before the first error marker and
                            // carries no code.
                            if (chunk == lErrorChunks[0])
                            {
                                continue;
                            }
                            string trimmed = chunk.Trim();
                            // The code is the text before the first colon; the description keeps
                            // the rest, including its leading space, e.g. "CS0103" and " Name not
                            // found".
                            int firstColon = trimmed.IndexOf(':');
                            string theCode = trimmed.Substring(0,firstColon);
                            string theDesc = trimmed.Substring(firstColon+1);

                            if (IsIgnorableErrorCode(theCode))
                                continue;

                            CodeBreak thebreak = new CodeBreak(theCode, theDesc);
                            proj.m_lCodeBreaks.Add(thebreak);
                        }
                    }
                    comp.Close();
                }

                toAddTo.Add(proj);
            }
        }

        /// <summary>
        /// Returns true only for the one listed code; errors with that code are left out of a
        /// project's break list.
        /// </summary>
        static bool IsIgnorableErrorCode(string code)
        {
            if (code == "CS5001")
                return true;

            return false;
        }

        /// <summary>
        /// Searches depth-first, so subfolders are scanned before the files directly in path and
        /// deeper matches are added first. A missing path adds nothing, and paths already in addTo
        /// are not added again.
        /// </summary>
        static void BaseRecurse(string path, string filter, List<string> addTo)
        {
            if (false == Directory.Exists(path))
                return;

            string[] subFols = Directory.GetDirectories(path);
            foreach (string fol in subFols)
            {
                BaseRecurse(fol, filter, addTo);
            }

            string[] subFiles = Directory.GetFiles(path, filter, SearchOption.TopDirectoryOnly);
            foreach (string file in subFiles)
            {
                if (false == addTo.Contains(file))
                {
                    addTo.Add(file);
                }
            }
        }
    }
}
