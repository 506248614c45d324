using System.Reflection;

namespace A
{
    internal class LB
    {
        /// <summary>
        /// The assembly's AssemblyProductAttribute value.
        /// </summary>
        internal static string ProductName
        {
            get
            {
                return ((AssemblyProductAttribute) Assembly.GetExecutingAssembly().
                    GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }
    }
}
