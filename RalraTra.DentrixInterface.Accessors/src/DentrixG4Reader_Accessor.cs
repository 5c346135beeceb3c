/*
 * Lets test code drive a reader type from the RalraTra.DentrixInterface assembly through
 * reflection, including members that type does not make public. A static PrivateType is resolved
 * once from an assembly-qualified name and serves the static calls and AttachShadow. Each instance
 * forwards its calls to the PrivateObject held by BaseShadow. Every call names its target member
 * and passes an explicit parameter-type array, so the intended overload is picked even when an
 * argument is null. Arguments typed as accessors are unwrapped to their Target first, so the real
 * method receives the real object rather than its wrapper.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

[Shadowing("RalraTra.DentrixInterface.DentrixG4Reader")]
public class DentrixG4Reader_Accessor :
        BaseShadow, IDentrixReader_Accessor
{
    
    /// <summary>
    /// Shared by every instance and by the static members, and set once in the static constructor,
    /// so the target type is located before any member of this class runs.
    /// </summary>
    protected static PrivateType m_privateType;
    
    static DentrixG4Reader_Accessor()
    {
        // The type is found by its assembly-qualified name string, so a renamed type or assembly
        // is not caught at compile time and only surfaces when this class is first used.
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.DentrixG4Reader");
    }
    
    /// <summary>
    /// Wraps an existing PrivateObject; AttachShadow is the shorter way to get one from a plain
    /// reader object.
    /// </summary>
    public DentrixG4Reader_Accessor(PrivateObject privateObject) : 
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
    /// Builds a PrivateObject over target that uses the shared reader type, so later Invoke and
    /// GetField calls look members up on that type.
    /// </summary>
    public static DentrixG4Reader_Accessor AttachShadow(object target)
    {
        return new DentrixG4Reader_Accessor(new PrivateObject(target, m_privateType));
    }
    
    /// <summary>
    /// The number after @ in each Shadowing tag here matches the member's parameter count. Three
    /// overloads share GetPatient@1, and only the type array in each body tells them apart.
    /// </summary>
    [Shadowing("GetPatient@1")]
    public RalraTra.DentrixInterface.IDentrixPatientData GetPatient(string globalId)
    {
        // Looks a patient up by globalId. The result is cast straight to IDentrixPatientData, so a
        // null return passes through and an object of another type throws InvalidCastException.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(string)}, new object[] {
                    globalId})));
    }
    
    [Shadowing("GetPatient@1")]
    public RalraTra.DentrixInterface.IDentrixPatientData GetPatient(RalraTra.DentrixInterface.IPersonNameData name)
    {
        // The IPersonNameData entry in the type array selects the name overload over the string
        // one, even when name is null.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.IPersonNameData)}, new object[] {
                    name})));
    }
    
    [Shadowing("GetPatient@2")]
    public System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData> GetPatient(string firstName, string lastName)
    {
        // Two string types select this overload, which returns the wrapped method's sequence cast
        // as it is instead of a single patient.
        return ((System.Collections.Generic.IEnumerable<RalraTra.DentrixInterface.IDentrixPatientData>)(m_privateObject.Invoke("GetPatie" +
                "nt", new System.Type[] {
                    typeof(string),
                    typeof(string)}, new object[] {
                    firstName,
                    lastName})));
    }
    
    [Shadowing("ReadAllPatientData@0")]
    public void ReadAllPatientData()
    {
        // Empty type and argument arrays select the parameterless method.
        m_privateObject.Invoke("ReadAllPatientData", new System.Type[0], new object[0]);
    }
    
    [Shadowing("InsertPatientData@1")]
    public void InsertPatientData(RalraTra.DentrixInterface.G4Record_Accessor record)
    {
        // A shadow record is replaced by its Target, so the argument matches the G4Record type
        // named in the array; a null record stays null.
        m_privateObject.Invoke("InsertPatientData", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.G4Record)}, new object[] {
                    ((record == null) ? null : ((record is BaseShadow) ? ((BaseShadow)(record)).Target : record))});
    }
    
    [Shadowing("CheckPatientGlobalId@2")]
    public static RalraTra.DentrixInterface.IDentrixPatientData CheckPatientGlobalId(RalraTra.DentrixInterface.G4Record_Accessor record, string globalId)
    {
        // Because the method is static, the call goes through the shared PrivateType with
        // InvokeStatic and needs no reader instance.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateType.InvokeStatic("CheckPatient" +
                "GlobalId", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.G4Record),
                    typeof(string)}, new object[] {
                    ((record == null) ? null : ((record is BaseShadow) ? ((BaseShadow)(record)).Target : record)),
                    globalId})));
    }
    
    [Shadowing("CheckPatientName@2")]
    public static RalraTra.DentrixInterface.IDentrixPatientData CheckPatientName(RalraTra.DentrixInterface.G4Record_Accessor record, RalraTra.DentrixInterface.IPersonNameData name)
    {
        // Unwraps the record in the same way as CheckPatientGlobalId and passes name unchanged,
        // since it is already the public interface type.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateType.InvokeStatic("CheckPatient" +
                "Name", new System.Type[] {
                    typeof(RalraTra.DentrixInterface.G4Record),
                    typeof(RalraTra.DentrixInterface.IPersonNameData)}, new object[] {
                    ((record == null) ? null : ((record is BaseShadow) ? ((BaseShadow)(record)).Target : record)),
                    name})));
    }
    
    [Shadowing("GetPatient@1")]
    public RalraTra.DentrixInterface.IDentrixPatientData GetPatient(System.Func<RalraTra.DentrixInterface.G4Record_Accessor, IDentrixPatientData> checkPatient)
    {
        // The delegate type in the array is built over G4Record, the real record type, not over
        // its accessor.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("GetPatient" +
                "", new System.Type[] {
                    typeof(System.Func<RalraTra.DentrixInterface.G4Record, RalraTra.DentrixInterface.IDentrixPatientData>)}, new object[] {
                    ((checkPatient == null) ? null : (((object)checkPatient is BaseShadow) ? ((BaseShadow)((object)checkPatient)).Target : checkPatient))})));
    }
    
    [Shadowing("_fileStream")]
    public System.IO.Stream _fileStream
    {
        get
        {
            // Reads the private field directly with GetField; no setter is exposed for it.
            return ((System.IO.Stream)(m_privateObject.GetField("_fileStream")));
        }
    }
    
    [Shadowing("_patientList")]
    public System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.FirstNameList_Accessor> _patientList
    {
        get
        {
            // GetField returns the reader's own dictionary object, not a copy.
            object field = m_privateObject.GetField("_patientList");
            System.Type fieldType = typeof(System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.FirstNameList>);
            if (fieldType.IsSubclassOf(typeof(BaseShadow)))
            {
                field = fieldType.GetMethod("AttachShadow").Invoke(null, new object[] {
                            field});
            }
            return ((System.Collections.Generic.Dictionary<string, RalraTra.DentrixInterface.FirstNameList_Accessor>)(field));
        }
        set
        {
            // A shadow value is unwrapped to its Target before it is stored, and null is stored as
            // null.
            m_privateObject.SetField("_patientList", ((value == null) ? null : (((object)value is BaseShadow) ? ((BaseShadow)((object)value)).Target : value)));
        }
    }
}
}
