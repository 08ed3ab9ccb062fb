namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Storage device selecting events
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
        /// <summary>
        /// No response is required
        /// </summary>
        None,
        /// <summary>
        /// Prompts the user to select a storage device
        /// </summary>
        Prompt,
        /// <summary>
        /// Forces the user to select a storage device
        /// </summary>
        Force
    }
}
