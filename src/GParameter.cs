using System.Collections.Generic;

namespace Telvovio.Support.DocumentEngine
{
    /// <summary>
    /// A parameter, or the return type, of a method added to GSsCompiler.
    /// </summary>
    public class GParameter
    {
        private string m_sName;
        private GSsCompiler.GParamType m_oPrmType;
        private bool m_bIsArray;

        public GParameter(string name, GSsCompiler.GParamType prmtype, bool isarray)
        {
            m_sName = name;
            m_oPrmType = prmtype;
            m_bIsArray = isarray;
        }

        public string Name
        {
            get { return m_sName; }
        }

        public GSsCompiler.GParamType PrmType
        {
            get { return m_oPrmType; }
        }

        public bool IsArray
        {
            get { return m_bIsArray; }
        }
    }

    public class GParametersSet : List<GParameter>
    {
        /// <summary>
        /// The C# parameter list written after the method's name, e.g. "(Int32 a, String[] b)".
        /// </summary>
        public string GenerateParamsString()
        {
            List<string> oParams = new List<string>();
            foreach (GParameter oParam in this)
            {
                oParams.Add(oParam.PrmType.ToString() + (oParam.IsArray ? "[] " : " ") + oParam.Name);
            }
            return "(" + string.Join(", ", oParams.ToArray()) + ")";
        }
    }
}
