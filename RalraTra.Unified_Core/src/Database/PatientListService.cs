using RalraTra.DexBusinessObjects;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RalraTra.Unified_Core.Database
{
    /// <summary>
    /// Pages patients from the database into an index-keyed cache of about CacheSize entries, so a
    /// list view can show a large patient count without loading every row.
    /// </summary>
    public class PatientListService
    {
        private const int CacheSize = 1000;
        private readonly Dictionary<int, DexNarrowPatient> _patientCache = new Dictionary<int, DexNarrowPatient>();
        private readonly object _patientCacheLock = new object();
        private readonly Regex _removeWhiteSpace = new Regex( @"\s" );
        private bool _hidePatientList;
        private string _searchString;
        private bool _showHiddenPatients;
        private bool _invalidateCache;
        private int _lengthWhenCacheBuilt;
        
        /// <summary>
        /// Gets the index of the patient to select in the list based 
        /// on the text that the user has entered in the search field.
        /// </summary>
        public int? SelectedItemIndex { get { return DetermineSelectedIndex(); } }

        /// <summary>
        /// Gets the count of patients in the database
        /// </summary>
        public int Length 
        { 
            get
            {
                // With the list hidden and no search text the list is reported empty, even though
                // patients exist.
                if (_hidePatientList && string.IsNullOrEmpty(_searchString))
                {
                    return 0;
                }
                return DexPatient.GetPatientCount(_showHiddenPatients);
            }
        }

        /// <summary>
        /// Gets the length of the internally cached list of patients.  
        /// This will differ from the count of patients if new patients 
        /// have been added lately
        /// </summary>
        public int LengthAtCacheCreation
        {
            get
            {
                lock(_patientCacheLock)
                {
                    return _lengthWhenCacheBuilt;
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="DexNarrowPatient"/> at the specified index in the list.
        /// </summary>
        public DexNarrowPatient this[int index]
        {
            get 
            {
                // offline organizer sets _hidePatientList to true, if no DEXIS window is active. 
                // if this is the case and the user is not searching for a patient, there is no patient to return.

                if ((_hidePatientList && string.IsNullOrEmpty(_searchString)) || !_patientCache.ContainsKey(index))
                {
                    return null;
                }

                lock(_patientCacheLock)
                {
                    // offline organizer sets _hidePatientList to true, if no DEXIS window is active. 
                    // if this is the case and the user is not searching for a patient, there is no patient to return.

                    if ( ( _hidePatientList && string.IsNullOrEmpty( _searchString ) ) || !_patientCache.ContainsKey( index ) )
                    {
                        return null;
                    }                    
                
                    return _patientCache[index];
                }
            }
        }

        /// <summary>
        /// Determines whether the specified start index [ inclusive ]
        /// and end index [inclusive] exist.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        /// <returns>
        /// 	<c>true</c> if the specified start index and end index exist; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains( int startIndex, int endIndex )
        {
            lock(_patientCacheLock)
            {
                // A pending invalidation from SetSearchFilters makes every range count as missing,
                // which forces CacheItems to rebuild.
                return (!_invalidateCache && _patientCache.ContainsKey( startIndex ) && _patientCache.ContainsKey( endIndex ));
            }
        }

        /// <summary>
        /// Caches the items from the start index through the end index, if 
        /// they are not already in the cache.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        public void CacheItems( int startIndex, int endIndex )
        {
            if ( Contains( startIndex, endIndex ) ) 
                return;
                
            BuildCache( startIndex, endIndex );
        }

        /// <summary>
        /// Finds the index of the patient in the list with the specified database ID.
        /// </summary>
        /// <param name="patientId">The patient's database ID</param>
        /// <returns>
        /// If a patient could not be found in the list for the ID, null will be returned.
        /// </returns>
        public int? GetPatientIndexById( int patientId )
        {
            return DexNarrowPatient.GetPatientIndexById( _showHiddenPatients, patientId );
        }

        /// <summary>
        /// Lets the service now how to cache
        /// </summary>
        /// <param name="showHiddenPatients">if set to <c>true</c> [show hidden patients].</param>
        /// <param name="hidePatientList">if set to <c>true</c> [hide patient list].</param>
        /// <param name="searchString">The search string.</param>
        /// <param name="invalidateCache">if set to <c>true</c> [invalidate list].</param>
        public void SetSearchFilters( bool showHiddenPatients, bool hidePatientList, string searchString, bool invalidateCache )
        {
            _showHiddenPatients = showHiddenPatients;
            _hidePatientList = hidePatientList;
            _searchString = searchString;
            // The filters take effect only when the cache is next built; entries already cached
            // still reflect the old filters until then.
            _invalidateCache = invalidateCache;
        }

        private void BuildCache( int startIndex, int endIndex )
        {
            // Centres the page on the request: asking for 700 to 720 gives pageStart 200 and
            // pageSize 1000, so entries 200 to 1199 are cached and nearby scrolling needs no
            // reload.
            var pageStart = Math.Max( 0, startIndex - ( CacheSize / 2 ) );
            // A request wider than CacheSize is loaded whole, so startIndex through endIndex is
            // always requested in one query.
            var pageSize = Math.Max( ( ( endIndex - startIndex ) + 1 ), CacheSize );
            
            lock(_patientCacheLock)
            {
                _invalidateCache = false;
                // The whole cache is replaced, so indexes from an earlier page are dropped rather
                // than kept alongside.
                _patientCache.Clear();
                
                var index = pageStart;
                var listOfPatients = DexNarrowPatient.GetPatientsInRange( _showHiddenPatients, pageStart, pageSize );

                foreach (var patient in listOfPatients )
                {
                    // Keys are list positions starting at pageStart; a shorter result near the end
                    // of the list just leaves the higher positions uncached.
                    _patientCache[index++] = patient;
                }

                // Recorded inside the lock so that LengthAtCacheCreation matches the page that was
                // just loaded.
                _lengthWhenCacheBuilt = Length;
            }
        }

        private int? DetermineSelectedIndex()
        {
            if( string.IsNullOrEmpty( _searchString ) )
            {
                // With no search text the first row is selected, or nothing when the list is empty
                // or hidden.
                return Length > 0 ? 0 : (int?) null;
            }

            var firstSearchChar = _searchString[0];
            var searchTerm = _searchString;
            
            // Handle patient ID's (internal or externals)
            if( firstSearchChar == '#' || char.IsDigit( firstSearchChar ) )
            {
                if( firstSearchChar == '#' )
                {
                   searchTerm = _searchString.Substring(1);
                }

                return DexNarrowPatient.GetPatientIndexByExternalId(_showHiddenPatients, searchTerm);
            }

            // Handle last/given names. Interrupted names will prevent the 
            // search from working appropriately, so strip whitespaces as well.
            searchTerm = _removeWhiteSpace.Replace( _searchString, string.Empty );

            // Whitespace is removed first, so "Smith John" and "SmithJohn" search for the same
            // name.
            var selectedPatientIndex = DexNarrowPatient.GetPatientIndexByFullName(_showHiddenPatients, searchTerm);

            return selectedPatientIndex;
        }
    }
}
