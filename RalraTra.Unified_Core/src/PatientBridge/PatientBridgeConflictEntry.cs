   /*
    * Models one bridge-versus-datastore conflict. The non-generic base holds the display text and
    * resolution flags. The generic subclass holds the two competing values, picks the resolved
    * value from Winner, and turns each value into text.
    */
   using System;

   namespace RalraTra.Unified_Core.PatientBridge
   {
      /// <summary>
      /// One difference between the bridge and the datastore, or a problem that stops the launch
      /// (UnRecoverable). Resolved applies the chosen value to the patient.
      /// </summary>
      public class PatientBridgeConflictEntry
      {
         public string Title { get; set; }
         public string Description { get; set; }
         public string ResolutionAction { get; set; }
         public bool UnRecoverable { get; set; }
         public bool AllowAutoResolve { get; set; }
         public ConflictWinnerEnum Winner { get; set; }
         public Action Resolved { get; set; }

         /// <summary>
         /// These return null in the base class, and only the generic subclass overrides them to
         /// produce text.
         /// </summary>
         public virtual string BridgeValueText => null;
         public virtual string DatastoreValueText => null;
         public virtual string ResolvedValueText => null;
      }

      public class PatientBridgeConflictEntry<T> : PatientBridgeConflictEntry
      {
         public T BridgeValue { get; set; }
         public T DataStoreValue { get; set; }
         public Func<T, string> ValueFormatter { get; set; }

         /// <summary>
         /// Any Winner value other than Datastore resolves to the bridge value.
         /// </summary>
         public T ResolvedValue => Winner == ConflictWinnerEnum.Datastore ? DataStoreValue : BridgeValue;

         public override string BridgeValueText => GetValue(BridgeValue);
         public override string DatastoreValueText => GetValue(DataStoreValue);
         public override string ResolvedValueText => GetValue(ResolvedValue);

         /// <summary>
         /// A supplied ValueFormatter takes precedence. Otherwise, value types call ToString
         /// directly because they cannot be null, while reference types use null-propagation, so a
         /// null value yields null text instead of throwing.
         /// </summary>
         private string GetValue(T theValue)
         {
            if (ValueFormatter != null)
            {
               return ValueFormatter(theValue);
            }
            else if (typeof(T).IsValueType)
            {
               return theValue.ToString();
            }
            else
            {
               return theValue?.ToString();
            }
         }
      }
   }
