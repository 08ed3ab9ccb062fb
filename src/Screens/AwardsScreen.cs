 /*
  * Shows eight awards in a two-row grid, each drawn in colour when unlocked for the active gamer
  * and with its locked texture otherwise. Below them it shows the selected award's name and
  * description with either a progress bar or an unlocked bar. The textures and fonts are static
  * and loaded by LoadContent, which must run before the first Update or Draw because both read
  * them. Update advances an animated selection frame on a timer and sets the navigation bar look,
  * HandleInput moves currentSelection through the neighbour indices stored in each grid entry, and
  * Draw renders from currentSelection and selectionFrame.
  */
 #region Using Statements
 using System;
 using Microsoft.Xna.Framework;
 using Microsoft.Xna.Framework.Input;
 using Microsoft.Xna.Framework.Graphics;
 using Selnozo.Source.Utils;
 using Selnozo.Source.Model.Awards;
 #endregion
 namespace Selnozo.Source.Screens
 {
     /// <summary>
     /// Screen that shows the awards and their progress.
     /// </summary>
     public class AwardsScreen : GameScreen
     {
         #region Fields
         #region Constants
         /// <summary>
         /// Number of awards.
         /// </summary>
         private const int NumberOfAwards = 8;
         /// <summary>
         /// Width distance between two awards.
         /// </summary>
         private const int AwardGapX = 200;
         /// <summary>
         /// Height distance between two awards.
         /// </summary>
         private const int AwardGapY = 160;
         /// <summary>
         /// Awards position anchor point.
         /// </summary>
         private static readonly Vector2 AnchorPoint = new Vector2(340.0f, 250.0f);
         /// <summary>
         /// Selection frame interval.
         /// </summary>
         private const double SelectionFrameInterval = 120.0;
         /// <summary>
         /// Offset of the award text background texture.
         /// </summary>
         private static readonly Vector2 TextBackgroundOffset = new Vector2(275.0f, 510.0f);
         /// <summary>
         /// Offset of the award name text.
         /// </summary>
         private static readonly Vector2 AwardNameTextOffset = new Vector2(288.0f, 512.0f);
         /// <summary>
         /// Offset of the award description text.
         /// </summary>
         private static readonly Vector2 AwardDesciptionTextOffset = new Vector2(288.0f, 549.0f);
         /// <summary>
         /// Offset of the award progress background.
         /// </summary>
         private static readonly Vector2 AwardProgressBackgroundOffset = new Vector2(280.0f, 575.0f);
         /// <summary>
         /// Offset of the award progress.
         /// </summary>
         private static readonly Vector2 AwardProgressOffset = new Vector2(280.0f, 575.0f);
         /// <summary>
         /// Offset of the award progress unlocked.
         /// </summary>
         private static readonly Vector2 AwardProgressUnlockedOffset = new Vector2(860.0f, 530.0f);
         #endregion
         #region Textures and graphics fields
         /// <summary>
         /// Selection square box texture.
         /// </summary>
         private static Texture2D selectedTexture;
         /// <summary>
         /// Text background texture.
         /// </summary>
         private static Texture2D textBackgroundTexture;
         /// <summary>
         /// Award Progress background texture.
         /// </summary>
         private static Texture2D awardProgressBackgroundTexture;
         /// <summary>
         /// Award Progress texture.
         /// </summary>
         private static Texture2D awardProgressTexture;
         /// <summary>
         /// Award Progress unlocked texture.
         /// </summary>
         private static Texture2D awardProgressUnlockedTexture;
         /// <summary>
         /// Award name sprite font.
         /// </summary>
         private static SpriteFont awardNameTextFont;
         /// <summary>
         /// Award description sprite font.
         /// </summary>
         private static SpriteFont awardDescriptionTextFont;
         #endregion
         #region Other fields
         /// <summary>
         /// Current selection.
         /// </summary>
         private int currentSelection;
         /// <summary>
         /// Selection square frame index.
         /// </summary>
         private int selectionFrame;
         /// <summary>
         /// Elapsed time for the selection squart frame animation.
         /// </summary>
         private double elapsedSelectionFrameTime;
         /// <summary>
         /// Awards screen entries.
         /// </summary>
         private readonly AwardsScreenEntry[] awardsScreenEntries = new[]
             {
                 new AwardsScreenEntry(new Vector2(0, 0), 3, 1, 4, 4),
                 new AwardsScreenEntry(new Vector2(AwardGapX, 0), 0, 2, 5, 5),
                 new AwardsScreenEntry(new Vector2(2 * AwardGapX, 0), 1, 3, 6, 6),
                 new AwardsScreenEntry(new Vector2(3 * AwardGapX, 0), 2, 0, 7, 7),
                 new AwardsScreenEntry(new Vector2(0, AwardGapY), 7, 5, 0, 0),
                 new AwardsScreenEntry(new Vector2(AwardGapX, AwardGapY), 4, 6, 1, 1),
                 new AwardsScreenEntry(new Vector2(2 * AwardGapX, AwardGapY), 5, 7, 2, 2),
                 new AwardsScreenEntry(new Vector2(3 * AwardGapX, AwardGapY), 6, 4, 3, 3)
             };
         #endregion
         #endregion
         #region Initialization
         /// <summary>
         /// Constructor.
         /// </summary>
         public AwardsScreen() 
         {
             // The title texture name and position are handed to the GameScreen base through its
             // fields; this class does not use them elsewhere.
             screenTitleTextureName = "Textures/Screens/Awards/awards_screen_title";
             screenTitlePosition = new Vector2(640, 110);
             TransitionOnTime = TimeSpan.FromSeconds(0.5);
             TransitionOffTime = TimeSpan.FromSeconds(0.5);
         }
         /// <summary>
         /// Loads textures.
         /// </summary>
         public static void LoadContent()
         {
             // These are static, so one load serves every AwardsScreen instance. selectedTexture
             // must be a horizontal strip of square frames, because Update and Draw cut it into
             // squares Height pixels wide.
             selectedTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Screens/Awards/selected_award");
             textBackgroundTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Screens/Awards/award_text_bg");
             awardProgressBackgroundTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Screens/Awards/award_screen_progress_bg");
             awardProgressTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Screens/Awards/award_screen_progress");
             awardProgressUnlockedTexture = SelnozoGame.Content.Load<Texture2D>(@"Textures/Screens/Awards/award_screen_progress_unlocked");
             awardNameTextFont = SelnozoGame.Content.Load<SpriteFont>(@"Textures/Fonts/AwardNameTextFont");
             awardDescriptionTextFont = SelnozoGame.Content.Load<SpriteFont>(@"Textures/Fonts/AwardDesciptionTextFont");
         }
         #endregion
         #region Update and drawing to screen
         /// <summary>
         /// Updates the navigation bar look and the selection animation.
         /// </summary>
         public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
         {
             base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
             // The navigation bar look changes only while no other screen has focus. An active,
             // uncovered screen shows the awards look. Any other state except Hidden, such as a
             // transition or being covered, sets the empty look, and a hidden screen leaves the
             // bar untouched.
             if (!otherScreenHasFocus)
             {
                 if (ScreenState == ScreenState.Active && !coveredByOtherScreen)
                 {
                     ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.AwardsScreenLook);
                 }
                 else if (ScreenState != ScreenState.Hidden)
                 {
                     ScreenManager.NavigationBar.SetLook(NavigationBar.NavigationBarLooks.EmptyLook);
                 }
             }
             // The selection frame advances once every 120 ms of game time. The accumulator is
             // reset to zero rather than reduced by the interval, so each frame's overshoot is
             // dropped.
             elapsedSelectionFrameTime += gameTime.ElapsedGameTime.TotalMilliseconds;
             if (elapsedSelectionFrameTime >= SelectionFrameInterval)
             {
                 elapsedSelectionFrameTime = 0;
                 // Frames are square and laid side by side, so a 480 by 80 texture holds 6 frames
                 // and selectionFrame cycles from 0 to 5.
                 int numberOfFrames = selectedTexture.Width / selectedTexture.Height;
                 selectionFrame++;
                 if (selectionFrame >= numberOfFrames)
                 {
                     selectionFrame = 0;
                 }
             }
         }
         /// <summary>
         /// Draws the awards screen.
         /// </summary>
         public override void Draw(GameTime gameTime)
         {
             base.Draw(gameTime);
             // gamer is checked for null before the progress lookup for the bar, but it is passed
             // as is to IsAwardLocked.
             RelativeSpriteBatch spriteBatch = ScreenManager.SpriteBatch;
             string gamer = ScreenManager.GetActiveGamerTag();
             // TransitionAlpha is on a 0..255 scale. Dividing by 255 gives the multiplier that
             // fades every sprite and string during transitions: 255 draws fully opaque and 0
             // draws nothing.
             Color drawColor = Color.White * ((float)TransitionAlpha / 255);
             // Begin Spritebatch
             spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
             // Text background
             spriteBatch.Draw(textBackgroundTexture, TextBackgroundOffset, drawColor);
             // Award name and description
             spriteBatch.DrawString(awardNameTextFont, ScreenManager.Awards.Awards[currentSelection].Name, AwardNameTextOffset, drawColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
             spriteBatch.DrawString(awardDescriptionTextFont, ScreenManager.Awards.Awards[currentSelection].Description, AwardDesciptionTextOffset, drawColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
             // Awards are locked, draw progress Bar
             if (IsAwardLocked(currentSelection, gamer))
             {
                 // The bar stays empty when there is no active gamer or no progress record.
                 float progress = 0.0f;
                 if (gamer != null)
                 {
                     AwardProgress awardProgress = ScreenManager.Awards.GetAwardProgress(ScreenManager.Awards.Awards[currentSelection], gamer, false);
                     if (awardProgress != null)
                     {
                         // This is the fraction of ProgressNeeded reached; for example, 3 of 10
                         // gives 0.3.
                         progress = (float)awardProgress.Progress / (float)awardProgress.Award.ProgressNeeded;
                     }
                 }
                 spriteBatch.Draw(awardProgressBackgroundTexture, AwardProgressBackgroundOffset, drawColor);
                 // The source rectangle crops the bar texture from its left edge to the progress
                 // fraction of its width, so 0.3 of a 400-pixel texture shows the first 120
                 // pixels.
                 Rectangle sourceRectangle = new Rectangle(0, 0, (int)(progress * awardProgressTexture.Width), awardProgressTexture.Height);
                 spriteBatch.Draw(awardProgressTexture, AwardProgressOffset, sourceRectangle, drawColor);
             }
                 // Awards are unlocked, draw unlocked bar
             else
             {
                 // Unlocked awards show a fixed bar at its own offset in place of the progress
                 // bar.
                 spriteBatch.Draw(awardProgressUnlockedTexture, AwardProgressUnlockedOffset, drawColor);
             }
             // origin is reused for each sprite below and recomputed before every use.
             Vector2 origin = Vector2.Zero;
             // Draw entries
             for (int i = 0; i < awardsScreenEntries.Length; i++ )
             {
                 // Draw selection
                 if (i == currentSelection)
                 {
                     // The frame is centred on the cell by subtracting half a frame from the
                     // position instead of passing an origin to Draw. The source rectangle picks
                     // frame number selectionFrame out of the strip.
                     origin.X = selectedTexture.Height / 2;
                     origin.Y = selectedTexture.Height / 2;
                     Rectangle sourceRectangle = new Rectangle(selectionFrame * selectedTexture.Height, 0, selectedTexture.Height, selectedTexture.Height);
                     spriteBatch.Draw(selectedTexture, awardsScreenEntries[i].Position + AnchorPoint - origin, 1.0f, drawColor, 0.0f, Vector2.Zero, sourceRectangle);
                 }
                 // Awards are locked, draw them grayscale
                 if (IsAwardLocked(i, gamer))
                 {
                     // Award textures are drawn around their centre, so Position plus AnchorPoint
                     // is the centre of each cell: the first cell is centred at (340, 250) and the
                     // next at (540, 250).
                     origin.X = ScreenManager.Awards.Awards[i].LockedTexture.Width / 2;
                     origin.Y = ScreenManager.Awards.Awards[i].LockedTexture.Height / 2;
                     spriteBatch.Draw(ScreenManager.Awards.Awards[i].LockedTexture, awardsScreenEntries[i].Position + AnchorPoint, 1.0f, drawColor, 0.0f, origin);
                 }
                     // Awards are NOT locked, draw them colored
                 else
                 {
                     origin.X = ScreenManager.Awards.Awards[i].Texture.Width / 2;
                     origin.Y = ScreenManager.Awards.Awards[i].Texture.Height / 2;
                     spriteBatch.Draw(ScreenManager.Awards.Awards[i].Texture, awardsScreenEntries[i].Position + AnchorPoint, 1.0f, drawColor, 0.0f, origin);                    
                 }
             } 
             // End Spritebatch
             spriteBatch.End();
         }
         #endregion
         #region Menu Input Processing
         /// <summary>
         /// Menu input handling.
         /// </summary>
         public override void HandleInput(InputState input, GameTime gameTime)
         {
             #region Navigation to MainMenuScreen
             PlayerIndex playerIndex;
             // Both cancel and select leave the screen, so selecting an award has no other action.
             if (input.IsMenuCancel(ControllingPlayer, out playerIndex) || input.IsMenuSelect(ControllingPlayer, out playerIndex))
             {
                 Sound.Play(SoundEntry.MenuBack);
                 // Processing continues after ExitScreen, so a direction pressed in the same frame
                 // still moves the selection.
                 ExitScreen();
             }
             #endregion
             #region Navigation on the grid of awards
             if (input.IsMenuLeft(ControllingPlayer))
             {
                 // The navigation sound plays on every direction press, even when the entry has no
                 // neighbour that way.
                 Sound.Play(SoundEntry.MenuNavigation);
                 // A value of -1 marks a missing neighbour and leaves the selection unchanged; the
                 // entries table contains no -1 values.
                 if (awardsScreenEntries[currentSelection].LeftNavigation != -1)
                 {
                     currentSelection = awardsScreenEntries[currentSelection].LeftNavigation;
                 }
             }
             if (input.IsMenuRight(ControllingPlayer))
             {
                 Sound.Play(SoundEntry.MenuNavigation);
                 if (awardsScreenEntries[currentSelection].RightNavigation != -1)
                 {
                     currentSelection = awardsScreenEntries[currentSelection].RightNavigation;
                 }
             }
             if (input.IsMenuUp(ControllingPlayer))
             {
                 Sound.Play(SoundEntry.MenuNavigation);
                 if (awardsScreenEntries[currentSelection].UpNavigation != -1)
                 {
                     currentSelection = awardsScreenEntries[currentSelection].UpNavigation;
                 }
             }
             if (input.IsMenuDown(ControllingPlayer))
             {
                 Sound.Play(SoundEntry.MenuNavigation);
                 if (awardsScreenEntries[currentSelection].DownNavigation != -1)
                 {
                     currentSelection = awardsScreenEntries[currentSelection].DownNavigation;
                 }
             }
             #endregion
         }
         #endregion
         #region Private helpers
         /// <summary>
         /// Returns true if the award is locked
         /// </summary>
         private bool IsAwardLocked(int awardIndex, string gamerTag)
         {
             // A null result counts as locked, just like IsUnlocked being false, so an award is
             // drawn coloured only when GetAwardProgress returns a record with IsUnlocked set.
             // Draw calls this nine times per frame: once for each of the eight entries and once
             // more for the selected one.
             AwardProgress awardProgress = ScreenManager.Awards.GetAwardProgress(ScreenManager.Awards.Awards[awardIndex], gamerTag, false);
             if (awardProgress == null || awardProgress.IsUnlocked == false)
             {
                 return true;
             }
             else
             {
                 return false;
             }
         }
         #endregion
     }
 }
