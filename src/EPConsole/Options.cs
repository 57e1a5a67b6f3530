/*
 * Holds the user's operation and console display settings as public fields with their starting
 * values. OptionsForm copies them into its controls and writes the edited values back.
 */
using System.Drawing;

namespace EPConsole
{
    /// <summary>
    /// The user's options; each starts at its setting's default value.
    /// </summary>
    public class Options
    {
        public bool AutoVerify = true;
        public bool AutoProgram = false;
        public bool AutoStartConsole = false;
        public bool AutoClearConsole = false;
        public bool IsDisplayRx = true;
        public bool IsSaveRx = true;
        public bool IsDisplayTx = false;
        public bool IsSaveTx = false;
        public bool IsDisplayTime = false;
        public bool IsDisplayOperationTime = true;
        public Color RxColor = Color.Black;
        public Color TxColor = Color.Blue;
        public Color TimeColor = Color.Red;
        public Color BGColor = Color.White;
        /// <summary>
        /// Each font field starts with its own Font instance of the same face and size.
        /// </summary>
        public Font RxFont = new Font("Courier New", 9F);
        public Font TxFont = new Font("Courier New", 9F);
        public Font TimeFont = new Font("Courier New", 9F);
    }
}
