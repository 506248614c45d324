/*
 * Applies SuppressIldasm and UnverifiableCode, and declares an assembly attribute that may repeat.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
[assembly: SuppressIldasm]
[module: UnverifiableCode]
[module: SuppressIldasm]

namespace CameraMouse
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited=false, AllowMultiple=true), Serializable]
    internal class AssemblyInfoAttribute : Attribute
    {
        /// <summary>
        /// The string argument is accepted but not stored.
        /// </summary>
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
