/*
 * Shows a still splash image at a fixed position with no transition time and waits for any key
 * from the controlling player. It then replaces itself with the background screen and asks the
 * storage manager for a device for the player who pressed. Both storage handlers remove both
 * subscriptions. A chosen device leads to the main menu through the shared loading screen, while a
 * cancelled prompt goes to the main menu directly. The static LoadContent must run before the
 * first Draw, or the image is null.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
	/// <summary>
	/// The splash screen
	/// </summary>
	public class SplashScreen: GameScreen
	{
		static Texture2D splashScreenImage = null;
		
		// Splash image position
		private readonly Vector2 SplashImagePosition = new Vector2( 250f, 150f );

		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public SplashScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds( 0.0 );
			TransitionOffTime = TimeSpan.FromSeconds( 0.0 );
		}

		#endregion
		
		#region Content

		/// <summary>
		/// Load the needed content for the Splash Screen
		/// </summary>
		public static void LoadContent()
		{
			splashScreenImage = SelnozoGame.Content.Load<Texture2D>( "Textures/Screens/Backgrounds/splash_screen_bg" );
		}

		#endregion 
		
		#region Drawing

		/// <summary>
		/// Draws the splash image.
		/// </summary>
		public override void Draw( GameTime gameTime )
		{
			base.Draw(gameTime);
			
			RelativeSpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;
			
			spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );

            // TransitionAlpha divided by 255 scales every channel of white. At 255 the factor is 1
            // and the image draws untinted, and at 128 it draws at about half strength.
            Color tintColor = Color.White * ( TransitionAlpha / 255f );

            spriteBatch.Draw( splashScreenImage, SplashImagePosition, tintColor );

			spriteBatch.End();
		}

		#endregion

		#region Handle Input

		/// <summary>
		/// Responds to user input, leaving the splash screen
		/// when any key is pressed.
		/// </summary>
		public override void HandleInput( InputState input, GameTime gameTime )
		{      
			// Any key is pressed
			PlayerIndex playerInx;
			// IsAnyKey sets playerInx, which then becomes the player the storage prompt is shown
			// to.
			if ( input.IsAnyKey( ControllingPlayer, out playerInx ) )
			{
				this.ScreenManager.AddScreen( this.ScreenManager.BackgroundScreen );
				ExitScreen();

				SelnozoGame.StorageManager.PlayerToPrompt = playerInx;

				// Both events are hooked before prompting, and each handler unhooks both, so only
				// one outcome is ever handled per prompt.
				SelnozoGame.StorageManager.DeviceSelected += OnStorageDeviceSelected;
				SelnozoGame.StorageManager.DeviceSelectorCanceled += OnStorageDeviceCanceled;

			    SelnozoGame.StorageManager.PromptForDevice();
			}
		}
		
		void OnStorageDeviceSelected( object sender, EventArgs arg )
		{
			SelnozoGame.StorageManager.DeviceSelected -= OnStorageDeviceSelected;
			SelnozoGame.StorageManager.DeviceSelectorCanceled -= OnStorageDeviceCanceled;

			this.ScreenManager.LoadingScreen.NextScreen = this.ScreenManager.MainMenuScreen;
			this.ScreenManager.AddScreen( this.ScreenManager.LoadingScreen );  
		}
		
		void OnStorageDeviceCanceled( object sender, StorageDeviceEventArgs arg )
		{
			// we've handled this specific error
			arg.EventResponse = StorageDeviceSelectorEventResponse.None;
			
			SelnozoGame.StorageManager.DeviceSelected -= OnStorageDeviceSelected;
			SelnozoGame.StorageManager.DeviceSelectorCanceled -= OnStorageDeviceCanceled;

			// Cancelling skips the loading screen and adds the main menu directly.
			this.ScreenManager.AddScreen( this.ScreenManager.MainMenuScreen );
		}

		#endregion
	}
}
