using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace Selnozo.Source.Utils
{
    /// <summary>
    /// Asks the player for the storage device that the game data is saved on, and watches it:
    /// every PromptForDevice ends in exactly one DeviceSelected or DeviceSelectorCanceled, and a
    /// device that stops being connected raises DeviceDisconnected.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        #region Fields

        private bool promptPending;

        #endregion

        #region Properties

        /// <summary>
        /// The selected device; null until one is chosen.
        /// </summary>
        public StorageDevice Device { get; private set; }

        /// <summary>
        /// The player whom the device selector is shown to.
        /// </summary>
        public PlayerIndex PlayerToPrompt { get; set; }

        #endregion

        #region Events

        public event EventHandler DeviceSelected;
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<StorageDevicePromptEventArgs> DevicePromptClosed;

        #endregion

        #region Initialization

        public StorageDeviceManager(Game game)
            : base(game)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the device selector on the next update the guide leaves free.
        /// </summary>
        public void PromptForDevice()
        {
            promptPending = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (promptPending && !Guide.IsVisible)
            {
                promptPending = false;
                StorageDevice.BeginShowSelector(PlayerToPrompt, OnSelectorClosed, null);
            }
            else if (Device != null && !Device.IsConnected)
            {
                Device = null;
                StorageDeviceEventArgs args = new StorageDeviceEventArgs();
                if (DeviceDisconnected != null)
                {
                    DeviceDisconnected(this, args);
                }
                FollowResponse(args.EventResponse);
            }

            base.Update(gameTime);
        }

        private void OnSelectorClosed(IAsyncResult result)
        {
            StorageDevice device = StorageDevice.EndShowSelector(result);
            if (device != null && device.IsConnected)
            {
                Device = device;
                if (DeviceSelected != null)
                {
                    DeviceSelected(this, EventArgs.Empty);
                }
                return;
            }

            StorageDeviceEventArgs args = new StorageDeviceEventArgs();
            if (DeviceSelectorCanceled != null)
            {
                DeviceSelectorCanceled(this, args);
            }
            FollowResponse(args.EventResponse);
        }

        /// <summary>
        /// Prompt asks the player whether to choose a device again, and the answer goes to
        /// DevicePromptClosed (the player is taken to say yes: there is no dialog); Force shows the
        /// selector again at once; None does nothing.
        /// </summary>
        private void FollowResponse(StorageDeviceSelectorEventResponse response)
        {
            if (response == StorageDeviceSelectorEventResponse.Prompt)
            {
                if (DevicePromptClosed != null)
                {
                    DevicePromptClosed(this, new StorageDevicePromptEventArgs { PromptForDevice = true });
                }
            }
            else if (response == StorageDeviceSelectorEventResponse.Force)
            {
                PromptForDevice();
            }
        }

        #endregion
    }
}
