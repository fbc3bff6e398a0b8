/*
 * Pairs one compiler error code with its description text, both split from compiler output and
 * fixed at construction.
 */
namespace SampleCompiler
{
    class CodeBreak
    {
        string m_szErrorCode;
        public string Code { get { return m_szErrorCode; } }

        string m_szErrorDesc;
        public string Desc { get { return m_szErrorDesc; } }

        public CodeBreak(string code, string desc)
        {
            m_szErrorCode = code;
            m_szErrorDesc = desc;
        }
    }
}
