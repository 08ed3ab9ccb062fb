using System;

namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Handlers set EventResponse to tell the raiser how to continue.
    /// </summary>
    public class StorageDeviceEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Dictates what action to take for a device selector event.
        /// </summary>
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }

        #endregion
    }
}
