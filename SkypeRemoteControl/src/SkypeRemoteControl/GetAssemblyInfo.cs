using System;
using System.Reflection;

namespace SkypeRemoteControl
{
    /// <summary>
    /// The company and product of this program's own assembly, which name its registry key. The
    /// entry assembly is not asked, because under a test host that one is the host's.
    /// </summary>
    internal static class GetAssemblyInfo
    {
        public static string AssemblyCompany
        {
            get
            {
                return ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(typeof(GetAssemblyInfo).Assembly, typeof(AssemblyCompanyAttribute))).Company;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                return ((AssemblyProductAttribute)Attribute.GetCustomAttribute(typeof(GetAssemblyInfo).Assembly, typeof(AssemblyProductAttribute))).Product;
            }
        }
    }
}
