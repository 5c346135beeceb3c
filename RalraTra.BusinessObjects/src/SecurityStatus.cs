namespace RalraTra.BusinessObjects
{
 /// <summary>
 /// Defines the extent to which a security check has verified and authenticated the signed data.
 /// This enum is consistent with the BangDicomLibrary code.
 /// </summary>
 public enum SecurityStatus
 {
     /// <summary>
     /// Order gives the underlying values 0 to 3; keep it in step with the matching library enum.
     /// </summary>
     Verified,
     HashNotPresent,
     Compromised,
     DataNotPresent
 }
}
