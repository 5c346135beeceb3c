/*
 * Calls the static CaseInsensitiveCompare of StringExtensions through reflection, so tests can
 * reach it without public access. The static PrivateType is resolved once and used by
 * InvokeStatic. The constructor and AttachShadow follow the same shape as in the other accessors,
 * but the static call does not need them.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[Shadowing("RalraTra.DentrixInterface.StringExtensions")]
public class StringExtensions_Accessor :
        BaseShadow
{
    
    protected static PrivateType m_privateType;
    
    static StringExtensions_Accessor()
    {
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.StringExtensions");
    }
    
    public StringExtensions_Accessor(PrivateObject privateObject) : 
            base(privateObject)
    {
    }
    
    public static PrivateType ShadowedType
    {
        get
        {
            return m_privateType;
        }
    }
    
    public static StringExtensions_Accessor AttachShadow(object target)
    {
        return new StringExtensions_Accessor(new PrivateObject(target, m_privateType));
    }
    
    [Shadowing("CaseInsensitiveCompare@2")]
    public static bool CaseInsensitiveCompare(string string1, string string2)
    {
        // Both strings, null included, are passed unchanged. The two string types in the array fix
        // the overload, and the boxed result is unboxed to bool.
        return ((bool)(m_privateType.InvokeStatic("CaseInsensitiveCompare", new System.Type[] {
                    typeof(string),
                    typeof(string)}, new object[] {
                    string1,
                    string2})));
    }
}
}
