/*
 * Lets tests create and inspect OdbcNameAndValue objects, each holding a name, an OdbcType and a
 * parameter value. The static VarChar call builds one through the shared PrivateType and wraps the
 * result. Name, Type and Parameter forward to the real property methods by their get_ and set_
 * names. Arguments that are shadow objects are unwrapped to their Target on the way in, so the
 * wrapped code receives plain objects.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Data.Odbc;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[Shadowing("RalraTra.DentrixInterface.OdbcNameAndValue")]
public class OdbcNameAndValue_Accessor : BaseShadow
{
    
    protected static PrivateType m_privateType;
    
    static OdbcNameAndValue_Accessor()
    {
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.OdbcNameAndValue");
    }
    
    public OdbcNameAndValue_Accessor(PrivateObject privateObject) : 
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
    
    public static OdbcNameAndValue_Accessor AttachShadow(object target)
    {
        return new OdbcNameAndValue_Accessor(new PrivateObject(target, m_privateType));
    }
    
    [Shadowing("VarChar@2")]
    public static OdbcNameAndValue_Accessor VarChar(string name, object param)
    {
        // param is typed object, so a shadow passed in is swapped for its Target, and other values
        // go through unchanged.
        object result = m_privateType.InvokeStatic("VarChar", new System.Type[] {
                    typeof(string),
                    typeof(object)}, new object[] {
                    name,
                    ((param == null) ? null : ((param is BaseShadow) ? ((BaseShadow)(param)).Target : param))});
        // A null result stays null. Anything else is wrapped with AttachShadow, so the caller gets
        // an accessor instead of the raw object.
        return ((OdbcNameAndValue_Accessor)((result == null) ? result : AttachShadow(result)));
    }
    
    [Shadowing("Name")]
    public string Name
    {
        [Shadowing("get_Name@0")]
        get
        {
            return ((string)(m_privateObject.Invoke("get_Name", new System.Type[0], new object[0])));
        }
        [Shadowing("set_Name@1")]
        set
        {
            // Forwards value as the single string argument of set_Name.
            m_privateObject.Invoke("set_Name", new System.Type[] {
                        typeof(string)}, new object[] {
                        value});
        }
    }
    
    [Shadowing("Type")]
    public OdbcType Type
    {
        [Shadowing("get_Type@0")]
        get
        {
            // Unboxed straight to OdbcType, the System.Data.Odbc enum.
            return ((OdbcType)(m_privateObject.Invoke("get_Type", new System.Type[0], new object[0])));
        }
        [Shadowing("set_Type@1")]
        set
        {
            m_privateObject.Invoke("set_Type", new System.Type[] {
                        typeof(OdbcType)}, new object[] {
                        value});
        }
    }
    
    [Shadowing("Parameter")]
    public object Parameter
    {
        [Shadowing("set_Parameter@1")]
        set
        {
            // Only a setter is exposed here. The value is unwrapped in the same way as VarChar's
            // param.
            m_privateObject.Invoke("set_Parameter", new System.Type[] {
                        typeof(object)}, new object[] {
                        ((value == null) ? null : ((value is BaseShadow) ? ((BaseShadow)(value)).Target : value))});
        }
    }
}
}
