/*
 * Implements IDentrixReader_Accessor over any object of the IDentrixReader type and forwards its
 * three GetPatient overloads through reflection. It shares that interface with
 * DentrixG4Reader_Accessor, so tests written against the interface can run on either wrapper. Its
 * methods are virtual, so a test subclass can replace one lookup while the others still reach the
 * wrapped reader.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

public class IDentrixReader_Impl : BaseShadow, IDentrixReader_Accessor
{
    
    protected static PrivateType m_privateType;
    
    static IDentrixReader_Impl()
    {
        // The PrivateType names the interface type, so member lookups resolve against that type.
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.IDentrixReader");
    }
    
    public IDentrixReader_Impl(PrivateObject privateObject) : 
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
    
    public static IDentrixReader_Impl AttachShadow(object target)
    {
        // Pairs target with the interface type, so any object that implements it can be wrapped.
        return new IDentrixReader_Impl(new PrivateObject(target, m_privateType));
    }
    
    /// <summary>
    /// The name fits all three overloads, so the explicit type array chooses among them.
    /// </summary>
    [Shadowing("GetPatient@1")]
    public virtual RalraTra.DentrixInterface.IDentrixPatientData GetPatient(string globalId)
    {
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(string)}, new object[] {
                    globalId})));
    }
    
    [Shadowing("GetPatient@1")]
    public virtual RalraTra.DentrixInterface.IDentrixPatientData GetPatient(RalraTra.DentrixInterface.IPersonNameData name)
    {
        // The IPersonNameData type entry keeps a null name from matching the string overload.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.IPersonNameData)}, new object[] {
                    name})));
    }
    
    [Shadowing("GetPatient@2")]
    public virtual System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData> GetPatient(string firstName, string lastName)
    {
        // The result is cast to a sequence without being enumerated here, so any deferred work in
        // it runs when the caller iterates.
        return ((System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData>)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(string),
                    typeof(string)}, new object[] {
                    firstName,
                    lastName})));
    }
}
}
