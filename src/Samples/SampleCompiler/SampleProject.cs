/*
 * Holds one found project's path, its file name for display, the code files collected under its
 * folder and the compiler errors recorded for it; both lists start empty and are filled by the
 * caller.
 */
using System.Collections.Generic;
using System.IO;

namespace SampleCompiler
{
    class SampleProject
    {
        string m_szFullPath;
        string m_szFriendlyName;

        public SampleProject(string path)
        {
            m_szFullPath = path;
            m_szFriendlyName = new FileInfo(path).Name;
            m_lAllCodeFilesPaths = new List<string>();
            m_lCodeBreaks = new List<CodeBreak>();
        }

        public List<string> m_lAllCodeFilesPaths;
        public List<CodeBreak> m_lCodeBreaks;

        public List<CodeBreak> CodeBreaks { get { return m_lCodeBreaks; } }
        public string FriendlyName { get { return m_szFriendlyName; } }
        public string FullPath { get { return m_szFullPath; } }

        /// <summary>
        /// True exactly when no errors were recorded.
        /// </summary>
        public bool CompilesSuccessfully()
        {
            if (m_lCodeBreaks.Count > 0)
                return false;
            else
                return true;
        }
    }
}
