using System;

namespace Selnozo.Source.Utils {
    /// <summary>
    /// Handlers set PromptForDevice; it stays false unless one sets it.
    /// </summary>
    public class StorageDevicePromptEventArgs : EventArgs {
        #region Properties

        /// <summary>
        /// True if we want to allow for a storage device prompt to occur,
        /// false if we don't.
        /// </summary>
        public bool PromptForDevice { get; set; }

        #endregion
    }
}
