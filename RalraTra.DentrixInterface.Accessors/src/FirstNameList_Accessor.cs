/*
 * Gives tests reflective access to a FirstNameList object: adding patients, fetching them by first
 * name, and inspecting its private _nameList dictionary. Calls go through the PrivateObject kept
 * by BaseShadow, and the target type is fixed once by the static PrivateType. The _nameList getter
 * builds a new dictionary each time it is read, so adding or removing keys in what it returns does
 * not change the wrapped object's dictionary.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

[Shadowing("RalraTra.DentrixInterface.FirstNameList")]
public class FirstNameList_Accessor :
        BaseShadow
{
    
    /// <summary>
    /// Resolved once in the static constructor and shared by every instance.
    /// </summary>
    protected static PrivateType m_privateType;
    
    static FirstNameList_Accessor()
    {
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.FirstNameList");
    }
    
    public FirstNameList_Accessor(PrivateObject privateObject) : 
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
    
    /// <summary>
    /// Pairs target with the shared FirstNameList type, so members are looked up on that type.
    /// </summary>
    public static FirstNameList_Accessor AttachShadow(object target)
    {
        return new FirstNameList_Accessor(new PrivateObject(target, m_privateType));
    }
    
    [Shadowing("Add@1")]
    public void Add(RalraTra.DentrixInterface.IDentrixPatientData patient)
    {
        // The patient is typed as the public interface, so it is passed as it is, with no
        // unwrapping.
        m_privateObject.Invoke("Add", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.IDentrixPatientData)}, new object[] {
                    patient});
    }
    
    [Shadowing("GetPatients@1")]
    public System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData> GetPatients(string firstName)
    {
        // Forwards firstName and returns the wrapped method's sequence, cast without being
        // enumerated.
        return ((System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData>)(m_privateObject.Invoke("GetPatie" +
                "nts", new System.Type[] {
                    typeof(string)}, new object[] {
                    firstName})));
    }
    
    /// <summary>
    /// Maps a key to a PatientList; the getter copies the raw dictionary into a new one whose
    /// values are wrapped in the accessor type.
    /// </summary>
    [Shadowing("_nameList")]
    public System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList_Accessor> _nameList
    {
        get
        {
            object field = m_privateObject.GetField("_nameList");
            System.Type fieldType = typeof(System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList>);
            if (fieldType.IsSubclassOf(typeof(BaseShadow)))
            {
                field = fieldType.GetMethod("AttachShadow").Invoke(null, new object[] {
                            field});
            }
            // A null field gives null, not an empty dictionary.
            if (field == null)
            {
                return null;
            }
            System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList> source = ((System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList>)(field));
            // Reuses the source's comparer, so lookups in the copy match keys the same way the
            // original does. For example, a case-insensitive source gives a case-insensitive copy.
            System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList_Accessor> result = new System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.PatientList_Accessor>(source.Comparer);
            // The method is looked up once before the loop and reused for each entry.
            System.Reflection.MethodInfo attach = typeof(RalraTra.DentrixInterface.PatientList_Accessor).GetMethod("AttachShadow");
            foreach (System.Collections.Generic.KeyValuePair<string, RalraTra.DentrixInterface.PatientList> pair in source)
            {
                // Each value gets its own accessor. Add cannot hit a duplicate key, because the
                // keys come from a dictionary that uses the same comparer.
                result.Add(pair.Key, ((RalraTra.DentrixInterface.PatientList_Accessor)(attach.Invoke(null, new object[] {
                            pair.Value}))));
            }
            return result;
        }
    }
}
}
