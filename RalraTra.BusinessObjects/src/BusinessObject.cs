namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Base for objects that mirror a data-layer record; setters call OnChanged and Update pushes
    /// the state back, so Changed is true only between an edit and the next successful Update.
    /// </summary>
    public abstract class BusinessObject
    {
        #region Properties

        /// <summary>
        /// Indicates if any changes have been made since last Update() call.
        /// </summary>
        public bool Changed { get; protected set; }

        #endregion

        #region Construction

        protected BusinessObject()
        {
            Changed = false;
        }

        #endregion

        #region Implementation

        // implemented by subclasses to update the state of the datalayer from the business object
        // note that subclass may also have OnRemove function
        protected abstract void UpdateData();

        // update the state of the datalayer
        public void Update()
        {
            UpdateData();
            // Cleared only after UpdateData returns; if it throws, Changed stays true so the
            // pending edits are still reported.
            Changed = false;
        }

        /// <summary>
        /// Every property setter that writes to the data object must call this, or Changed will not
        /// report the edit.
        /// </summary>
        protected void OnChanged()
        {
            Changed = true;
        }

        #endregion
    }
}
