/*
 * Builds an options menu of six entries and routes each choice. Controls, Sound and Credits push
 * screens held by the screen manager, and Back cancels. Storage opens the storage device prompt
 * and, once a device is chosen, the shared loading screen. Tell a Friend opens a Live message for
 * the active player, or a sign-in required screen when that is not possible. The storage handlers
 * stay subscribed to the storage manager only for one prompt. Update keeps the navigation bar look
 * in step with whether this screen is in front.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Selnozo.Source.Utils;

namespace Selnozo.Source.Screens
{
	/// <summary>
	/// The options screen is brought up over the top of the main menu
	/// screen, and gives the user a chance to configure the game
	/// in various ways.
	/// </summary>
	public class OptionsMenuScreen: MenuScreen
	{
		#region Initialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public OptionsMenuScreen ()
		{
			screenTitleTextureName = "Textures/Screens/OptionsScreen/options_screen_title";

			// Each entry takes a name, a short description with explicit line breaks, and the
			// texture paths for its regular and selected looks.
			MenuEntry controlsMenuEntry = new MenuEntry( "Controls", 
														 "View controller\nlayout used in the\ngame",
														 "Textures/Screens/OptionsScreen/controls_menu_entry_regular",
														 "Textures/Screens/OptionsScreen/controls_menu_entry_selected" );
			
			MenuEntry soundMenuEntry = new MenuEntry(	"Sound", 
														"Change the sound\nand music options\nof the game",
														"Textures/Screens/OptionsScreen/sounds_menu_entry_regular",
														"Textures/Screens/OptionsScreen/sounds_menu_entry_selected" );

			MenuEntry storageMenuEntry = new MenuEntry( "Storage", 
														"Set the device\nto store your\nprogress\nand high scores",
														"Textures/Screens/OptionsScreen/storage_menu_entry_regular",
														"Textures/Screens/OptionsScreen/storage_menu_entry_selected" );

			MenuEntry creditsMenuEntry = new MenuEntry(	"Credits", 
														"Our 15 minutes\nof fame",
														"Textures/Screens/OptionsScreen/credits_menu_entry_regular",
														"Textures/Screens/OptionsScreen/credits_menu_entry_selected" );

			MenuEntry tellFriendMenuEntry = new MenuEntry(	"Tell a Friend", 
															"Share the joy\nof Murphid\nwith your friends",
															"Textures/Screens/OptionsScreen/tell_friend_menu_entry_regular",
															"Textures/Screens/OptionsScreen/tell_friend_menu_entry_selected" );

 			MenuEntry backMenuEntry = new MenuEntry(	"Back", 
														"Go 1 screen back",
														"Textures/Screens/SharedMenuEntries/back_menu_entry_regular",
														"Textures/Screens/SharedMenuEntries/back_menu_entry_selected" );
			
			// Back is wired to the base cancel handler, so choosing it behaves like cancelling the
			// screen.
			controlsMenuEntry.Selected += ControlsMenuEntrySelected;
			soundMenuEntry.Selected += SoundMenuEntrySelected;
			storageMenuEntry.Selected += StorageMenuEntrySelected;
			creditsMenuEntry.Selected += CreditsMenuEntrySelected;
			tellFriendMenuEntry.Selected += TellFriendEntrySelected;
			backMenuEntry.Selected += OnCancel;
			
			// MenuEntries keeps the order of these calls, so moving a call moves its entry, with
			// Back last.
			MenuEntries.Add( controlsMenuEntry );
			MenuEntries.Add( soundMenuEntry );
			MenuEntries.Add( storageMenuEntry );
			MenuEntries.Add( creditsMenuEntry );
			MenuEntries.Add( tellFriendMenuEntry );
			MenuEntries.Add( backMenuEntry );
		}

		#endregion

		#region Handle Input

		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
		{
			base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );

			// When another screen has focus, the bar is left alone and keeps whatever look that
			// screen set.
			if ( !otherScreenHasFocus )
			{
				// Only an active, uncovered screen gets the generic menu look. Any other state
				// that is not hidden gets the empty look, such as transitioning or being covered
				// while active. A hidden screen changes nothing.
				if ( ScreenState == Screens.ScreenState.Active && !coveredByOtherScreen )
				{
					this.ScreenManager.NavigationBar.SetLook( Screens.NavigationBar.NavigationBarLooks.GenericMenuScreenLook );
				}
				else if ( ScreenState != Screens.ScreenState.Hidden )
				{
					this.ScreenManager.NavigationBar.SetLook( Screens.NavigationBar.NavigationBarLooks.EmptyLook );
				}
			}
		}

		/// <summary>
		/// Event handler for when the Controls menu entry is selected.
		/// </summary>
		void ControlsMenuEntrySelected( object sender, PlayerIndexEventArgs e )
		{
			Sound.Play( SoundEntry.MenuSelect );
			this.ScreenManager.AddScreen( this.ScreenManager.ControlsScreen, e.PlayerIndex );
		}		

		/// <summary>
		/// Event handler for when the Sound menu entry is selected.
		/// </summary>
		void SoundMenuEntrySelected( object sender, PlayerIndexEventArgs e )
		{
			Sound.Play( SoundEntry.MenuSelect );
			this.ScreenManager.AddScreen( this.ScreenManager.SoundOptionsScreen, e.PlayerIndex );
		}		

		/// <summary>
		/// Event handler for when the Storage menu entry is selected.
		/// </summary>
		void StorageMenuEntrySelected( object sender, PlayerIndexEventArgs e )
		{
			Sound.Play( SoundEntry.MenuSelect );
			// Both handlers are added before the prompt so either outcome is caught. Each handler
			// removes both, so repeated selections never stack subscriptions or add the loading
			// screen twice.
			SelnozoGame.StorageManager.DeviceSelected += OnStorageDeviceSelected;
			SelnozoGame.StorageManager.DeviceSelectorCanceled += OnStorageDeviceCanceled;
			
			SelnozoGame.StorageManager.PromptForDevice();
		}		

		/// <summary>
		/// Event handler for when the Credits menu entry is selected.
		/// </summary>
		void CreditsMenuEntrySelected( object sender, PlayerIndexEventArgs e )
		{
			Sound.Play( SoundEntry.MenuSelect );
			this.ScreenManager.AddScreen( this.ScreenManager.CreditsScreen, e.PlayerIndex );
		}		

		/// <summary>
		/// Event handler for when the Tell a Friend menu entry is selected.
		/// </summary>
		void TellFriendEntrySelected( object sender, PlayerIndexEventArgs e )
		{
			Sound.Play( SoundEntry.MenuSelect );

			if ( this.ScreenManager.ActivePlayer != null )
			{
				// SignedInGamers is indexed by PlayerIndex and yields null when no gamer is signed
				// in at that index.
				SignedInGamer gamer = Gamer.SignedInGamers[ this.ScreenManager.ActivePlayer.Value ];
				if ( gamer != null )
				{
					// All four checks must hold; failing any one falls through to the sign-in
					// required screen below.
					if ( gamer.PlayerIndex == this.ScreenManager.ActivePlayer.Value &&
						 gamer.IsSignedInToLive && 
						 gamer.Privileges.AllowCommunication != GamerPrivilegeSetting.Blocked &&
						 gamer.Gamertag != null )
					{
						Guide.ShowComposeMessage( gamer.PlayerIndex, 
						"Hey, I ran into this gem of a puzzle called \"Murphid\", where you need to match colors to clear the screen. This game has wicked powerups, awards, and visuals; I think you should try it.", 
						null );
						// Returning here is what keeps the sign-in screen from also being added
						// after the message is opened.
						return;
					}
				}
				// A null gamer and a failed check both land here, and the screen opens for
				// ControllingPlayer rather than the active player.
				this.ScreenManager.AddScreen( this.ScreenManager.SignInToLiveRequiredScreen, ControllingPlayer );
			}
			else
			{
				// Having no active player at all leads to the same sign-in screen.
				this.ScreenManager.AddScreen( this.ScreenManager.SignInToLiveRequiredScreen, ControllingPlayer );
			}
		}		

		// Action to take when the screen is cancelled.
		protected override void OnCancel( PlayerIndex playerIndex )
		{
			// Only forwards to the base, so cancelling and Back behave exactly as MenuScreen
			// defines.
			base.OnCancel( playerIndex );
		}

		void OnStorageDeviceSelected( object sender, EventArgs arg )
		{
			SelnozoGame.StorageManager.DeviceSelected -= OnStorageDeviceSelected;
			SelnozoGame.StorageManager.DeviceSelectorCanceled -= OnStorageDeviceCanceled;

			// The loading screen is shared, and the splash screen sets its NextScreen to the main
			// menu. Clearing it keeps a value left from that earlier use from being followed.
			this.ScreenManager.LoadingScreen.NextScreen = null;
			this.ScreenManager.AddScreen( this.ScreenManager.LoadingScreen, ControllingPlayer );  
		}

		void OnStorageDeviceCanceled( object sender, StorageDeviceEventArgs arg )
		{
			// we've handled this specific error
			arg.EventResponse = StorageDeviceSelectorEventResponse.None;

			// Only unsubscribes; no screen is added, so the options menu stays in front after a
			// cancelled prompt.
			SelnozoGame.StorageManager.DeviceSelected -= OnStorageDeviceSelected;
			SelnozoGame.StorageManager.DeviceSelectorCanceled -= OnStorageDeviceCanceled;
		}
		#endregion
	}
}
