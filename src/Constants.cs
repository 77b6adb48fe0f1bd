using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;

namespace AlvaVia
{
    /// <summary>
    /// Environment-wide constants.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Color of background when a field cannot be empty.
        /// </summary>
        public static Color BackColorFieldCantBeEmpty = Color.MistyRose;

        /// <summary>
        /// Color of background when a field is filled.
        /// </summary>
        public static Color BackColorFieldIsFilled = Color.Lavender;

        /// <summary>
        /// Enumerated list of available Wizard steps.
        /// </summary>
        public enum WizardForEndUserStepType
        {
            /// <summary>
            /// Nothing.
            /// </summary>
            Step00Nothing = 0,

            /// <summary>
            /// Welcome.
            /// </summary>
            Step010Welcome = 1,

            /// <summary>
            /// Data loading.
            /// </summary>
            Step020DataLoading = 2,

            /// <summary>
            /// Transaction type.
            /// </summary>
            Step030TransactionType = 3,

            /// <summary>
            /// Device selection .
            /// </summary>
            Step040ItemSelection = 4,

            /// <summary>
            /// Additional data input.
            /// </summary>
            Step045AdditionalData = 5,

            /// <summary>
            /// Acceptance.
            /// </summary>
            Step050Acceptance = 6,

            /// <summary>
            /// Data Sending.
            /// </summary>
            Step060DataSending = 7,

            /// <summary>
            /// Finish.
            /// </summary>
            Step070Finish = 8,

            /// <summary>
            /// Close.
            /// </summary>
            Step080Close = 9
        }


        /// <summary>
        /// Enumerated list of available 'On Site' Wizard steps.
        /// </summary>
        public enum WizardForOnSiteStepType
        {
            /// <summary>
            /// Nothing.
            /// </summary>
            Step00Nothing = 0,

            /// <summary>
            /// Welcome.
            /// </summary>
            Step010Welcome = 1,

            /// <summary>
            /// Transaction type.
            /// </summary>
            Step020TransactionType = 2,

            /// <summary>
            /// Device selection / entry.
            /// </summary>
            Step030ItemSpecification = 3,

            /// <summary>
            /// Data Sending.
            /// </summary>
            Step040DataSending = 4,

            /// <summary>
            /// Finish.
            /// </summary>
            Step050Finish = 5,

            /// <summary>
            /// Close.
            /// </summary>
            Step060Close = 6
        }


        /// <summary>
        /// Local files live next to the executable, so the store path changes if the program is
        /// moved.
        /// </summary>
        public static string LocalStoreDirectory
        {
            get { return Path.GetDirectoryName(Application.ExecutablePath); }
        }


        // DELEGATE DEFINITIONS
        public delegate void delegateOnWizardStepExit();
        /// <summary>
        /// Called with a text describing the scan step that is starting.
        /// </summary>
        public delegate void delegateOnScanStepStart(string description);
	}
}
