/*
 * Holds the process-wide data access factory and practice name that the Dex wrappers pass to their
 * business-object calls. The factory must be set before any call that reads DefaultFactory.
 */
using System;
using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    public static class DexLayer
    {
        //--------------------------------------------------
        // MEMBERS
        //--------------------------------------------------

        private static IAccessFactory defaultFactory;

        public static IAccessFactory DefaultFactory
        {
            get
            {
                // Reading before configuration throws. Callers that need to check first should use
                // IsntConfigured.
                if (defaultFactory == null)
                {
                    throw new NullReferenceException();
                }

                return defaultFactory;
            }
            set
            {
                // Assigning null makes the layer unconfigured again.
                defaultFactory = value;
            }
        }

        public static bool IsntConfigured   { get { return defaultFactory == null; } }

        private static string practiceName;
        public static string PracticeName { get { return practiceName; } set { practiceName = value; } }

        //--------------------------------------------------
        // API
        //--------------------------------------------------

        public static void EmptyRecycleBin(int olderThan)
        {
            // Throws if the factory has not been set.
            RecycleBin.Empty(olderThan, DexLayer.DefaultFactory);
        }

    }
} //  End RalraTra.DexBusinessObjects
