/*
 * Exposes a G4Record's private members to tests: reading typed values out of its buffer, validity
 * and id checks, building patient data, and the static layout constants and file-offset helpers.
 * Instance calls are forwarded by member name through the PrivateObject from BaseShadow, and
 * static ones go through the shared PrivateType. Property getters and setters are reached through
 * their get_ and set_ method names. Each static constant is read again from the shadowed type on
 * every access, with no caching in this class.
 */
namespace RalraTra.DentrixInterface
{
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;

[Shadowing("RalraTra.DentrixInterface.G4Record")]
public class G4Record_Accessor :
        BaseShadow
{
    
    /// <summary>
    /// Set once by the static constructor; InvokeStatic and GetStaticField below rely on it.
    /// </summary>
    protected static PrivateType m_privateType;
    
    static G4Record_Accessor()
    {
        m_privateType = new PrivateType("RalraTra.DentrixInterface, Version=10.0.1.5988, Culture=neutral," +
                " PublicKeyToken=null", "RalraTra.DentrixInterface.G4Record");
    }
    
    public G4Record_Accessor(PrivateObject privateObject) : 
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
    /// Wraps target with the shared G4Record type, so members resolve against that type.
    /// </summary>
    public static G4Record_Accessor AttachShadow(object target)
    {
        return new G4Record_Accessor(new PrivateObject(target, m_privateType));
    }
    
    [Shadowing("InternalId")]
    public uint InternalId
    {
        [Shadowing("get_InternalId@0")]
        get
        {
            // The property getter is called as the method get_InternalId. The boxed result must be
            // a uint, because unboxing to any other type throws.
            return ((uint)(m_privateObject.Invoke("get_InternalId", new System.Type[0], new object[0])));
        }
    }
    
    [Shadowing("IsNotAValidRecord")]
    public bool IsNotAValidRecord
    {
        [Shadowing("get_IsNotAValidRecord@0")]
        get
        {
            // The bool is unboxed directly, so a return of another type would throw
            // InvalidCastException.
            return ((bool)(m_privateObject.Invoke("get_IsNotAValidRecord", new System.Type[0], new object[0])));
        }
    }
    
    [Shadowing("IsGlobalId@1")]
    public bool IsGlobalId(string globalId)
    {
        // The wrapped method decides whether globalId matches this record; this call only forwards
        // the string.
        return ((bool)(m_privateObject.Invoke("IsGlobalId", new System.Type[] {
                    typeof(string)}, new object[] {
                    globalId})));
    }
    
    [Shadowing("GetGuid@0")]
    public string GetGuid()
    {
        // Returns the wrapped method's string as it is; null passes through the cast.
        return ((string)(m_privateObject.Invoke("GetGuid", new System.Type[0], new object[0])));
    }
    
    [Shadowing("GetString@2")]
    public string GetString(int offset, int length)
    {
        // Both arguments are boxed ints, and the pair of int types in the array selects the
        // two-argument method.
        return ((string)(m_privateObject.Invoke("GetString", new System.Type[] {
                    typeof(int),
                    typeof(int)}, new object[] {
                    offset,
                    length})));
    }
    
    [Shadowing("GetInt32@1")]
    public int GetInt32(int offset)
    {
        // GetInt32 and GetUint32 each take only an offset, so the wrapped methods decide how many
        // bytes to read.
        return ((int)(m_privateObject.Invoke("GetInt32", new System.Type[] {
                    typeof(int)}, new object[] {
                    offset})));
    }
    
    [Shadowing("GetUint32@1")]
    public uint GetUint32(int offset)
    {
        return ((uint)(m_privateObject.Invoke("GetUint32", new System.Type[] {
                    typeof(int)}, new object[] {
                    offset})));
    }
    
    [Shadowing("GetDateOfBirth@0")]
    public string GetDateOfBirth()
    {
        // Like GetSsn below, takes no arguments, so the field position is fixed inside the wrapped
        // method.
        return ((string)(m_privateObject.Invoke("GetDateOfBirth", new System.Type[0], new object[0])));
    }
    
    [Shadowing("GetSsn@0")]
    public string GetSsn()
    {
        return ((string)(m_privateObject.Invoke("GetSsn", new System.Type[0], new object[0])));
    }
    
    [Shadowing("CreatePatientData@0")]
    public RalraTra.DentrixInterface.IDentrixPatientData CreatePatientData()
    {
        // Converts this record into patient data through the wrapped method and casts the result
        // to the interface.
        return ((RalraTra.DentrixInterface.IDentrixPatientData)(m_privateObject.Invoke("CreatePatie" +
                "ntData", new System.Type[0], new object[0])));
    }
    
    [Shadowing("GetLastRecordOffset@1")]
    public static long GetLastRecordOffset(System.IO.Stream fileStream)
    {
        // A static helper that takes a stream, so no record instance is needed; its long result is
        // unboxed.
        return ((long)(m_privateType.InvokeStatic("GetLastRecordOffset", new System.Type[] {
                    typeof(System.IO.Stream)}, new object[] {
                    fileStream})));
    }
    
    [Shadowing("MoveBackOneRecord@1")]
    public static long MoveBackOneRecord(long currentRecordOffset)
    {
        // Takes and returns a plain offset; the wrapped method alone decides how far back to move.
        return ((long)(m_privateType.InvokeStatic("MoveBackOneRecord", new System.Type[] {
                    typeof(long)}, new object[] {
                    currentRecordOffset})));
    }
    
    [Shadowing("GlobalId")]
    public string GlobalId
    {
        [Shadowing("get_GlobalId@0")]
        get
        {
            // Reaches the property through the get_GlobalId method name.
            return ((string)(m_privateObject.Invoke("get_GlobalId", new System.Type[0], new object[0])));
        }
        [Shadowing("set_GlobalId@1")]
        set
        {
            // The setter forwards value as the single string argument of set_GlobalId.
            m_privateObject.Invoke("set_GlobalId", new System.Type[] {
                        typeof(string)}, new object[] {
                        value});
        }
    }
    
    [Shadowing("_record")]
    public byte[] _record
    {
        get
        {
            // Returns the field's array object itself, so writing to its elements changes the
            // wrapped record's buffer.
            return ((byte[])(m_privateObject.GetField("_record")));
        }
    }
    
    [Shadowing("RecordSize")]
    public static int RecordSize
    {
        get
        {
            // Read with GetStaticField on each access. Unboxing to int requires the field to hold
            // an int.
            return ((int)(m_privateType.GetStaticField("RecordSize")));
        }
    }
    
    [Shadowing("GlobalIdOffset")]
    public static int GlobalIdOffset
    {
        get
        {
            // Offset and Length constants like this pair have the same int shape as GetString's
            // offset and length arguments.
            return ((int)(m_privateType.GetStaticField("GlobalIdOffset")));
        }
    }
    
    [Shadowing("GlobalIdLength")]
    public static int GlobalIdLength
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("GlobalIdLength")));
        }
    }
    
    [Shadowing("FirstNameOffset")]
    public static int FirstNameOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("FirstNameOffset")));
        }
    }
    
    [Shadowing("FirstNameLength")]
    public static int FirstNameLength
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("FirstNameLength")));
        }
    }
    
    [Shadowing("MiddleNameOffset")]
    public static int MiddleNameOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("MiddleNameOffset")));
        }
    }
    
    [Shadowing("LastNameOffset")]
    public static int LastNameOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("LastNameOffset")));
        }
    }
    
    [Shadowing("LastNameLength")]
    public static int LastNameLength
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("LastNameLength")));
        }
    }
    
    [Shadowing("InternalIdOffset")]
    public static int InternalIdOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("InternalIdOffset")));
        }
    }
    
    [Shadowing("DateOfBirthOffset")]
    public static int DateOfBirthOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("DateOfBirthOffset")));
        }
    }
    
    [Shadowing("SsnOffset")]
    public static int SsnOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("SsnOffset")));
        }
    }
    
    [Shadowing("SsnLength")]
    public static int SsnLength
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("SsnLength")));
        }
    }
    
    [Shadowing("DentistIdOffset")]
    public static int DentistIdOffset
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("DentistIdOffset")));
        }
    }
    
    [Shadowing("DentistIdLength")]
    public static int DentistIdLength
    {
        get
        {
            return ((int)(m_privateType.GetStaticField("DentistIdLength")));
        }
    }
}
}
