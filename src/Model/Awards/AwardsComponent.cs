/*
 * Keeps per-gamertag award progress and shows queued popups. UnlockAward and AddAwardProgress
 * record progress only for awards in Awards, raise AwardUnlocked on an unlock and enqueue popups.
 * Update shows the queue head for 5.6 seconds before dequeuing it, and Draw slides and fades that
 * head in and out above every other component. Progress is written to and read from awards.dat in
 * a storage container as XML, and loading re-binds each entry to the matching Award by name.
 */
namespace Selnozo.Source.Model.Awards;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Selnozo.Source.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

public class AwardsComponent : DrawableGameComponent
{
    private const float PopupIconScale = 0.6f;
    /// <summary>
    /// Seconds for each of the fade-in and fade-out; a popup lasts AnnouncementLength plus two
    /// fades, 5 + 2 * 0.3 = 5.6 s.
    /// </summary>
    private const float AnnouncementFadeLength = 0.3f;
    private const float AnnouncementLength = 5f;
    
    private readonly Vector2 PopupPosition = new Vector2(900, 610);
    private readonly Vector2 PopupIconOffset = new Vector2(5, 4);
    private readonly Vector2 PopupAwardNameOffset = new Vector2(86, 20);
    private readonly Vector2 PopupProgressOffset = new Vector2(86, 54);
    private readonly Vector2 PopupUnlockedIconOffset = new Vector2(75, 35);
    private readonly Color PopupTextColor = new Color(255, 255, 255);

    private float announcementTimer;

    private Texture2D announcementBackground;
    private SpriteFont announcementFont;
    private Texture2D announcementProgressBackground;
    private Texture2D announcementProgress;
    private Texture2D announcementUnlockedIcon;

    /// <summary>
    /// Holds one entry per award and gamertag pair, created on demand by GetAwardProgress.
    /// </summary>
    private readonly List<AwardProgress> currentAwards = [];
    public List<Award> Awards { get; private set; }

    /// <summary>
    /// The head is the popup on screen. Draw peeks it only while showAnnouncement is set, which
    /// Update sets only when the queue is non-empty and clears when it dequeues.
    /// </summary>
    private readonly Queue<AwardProgress> notifyList = new Queue<AwardProgress>();
    private bool showAnnouncement;

    public event EventHandler<AwardUnlockedEventArgs> AwardUnlocked;

    public AwardsComponent(Game game)
        : base(game)
    {
        this.Awards = new List<Award>();
        this.DrawOrder = int.MaxValue;
    }

    protected override void LoadContent()
    {
        this.Awards.ForEach(a => a.LoadTexture(this.Game.Content));
        this.announcementBackground = this.Game.Content.Load<Texture2D>("Textures/Screens/Awards/popup_background");
        this.announcementFont = this.Game.Content.Load<SpriteFont>("Textures/Fonts/AwardsPopupTextFont");
        this.announcementProgressBackground = this.Game.Content.Load<Texture2D>("Textures/Screens/Awards/popup_progress_background");
        this.announcementProgress = this.Game.Content.Load<Texture2D>("Textures/Screens/Awards/popup_progress");
        this.announcementUnlockedIcon = this.Game.Content.Load<Texture2D>("Textures/Screens/Awards/popup_unlocked_icon");
    }

    public override void Update(GameTime gameTime)
    {
        if (this.notifyList.Count > 0)
        {
            // A new head first gets a frame in which the timer is reset. The sound plays only for
            // unlock entries, not for progress steps.
            if (!this.showAnnouncement)
            {
                this.announcementTimer = 0;
                this.showAnnouncement = true;
                if (this.notifyList.Peek().IsUnlocked)
                {
                    Sound.Play(SoundEntry.AwardUnlocked);
                }
            }
            else
            {
                this.announcementTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (this.announcementTimer >= AnnouncementLength + AnnouncementFadeLength * 2)
                {
                    this.showAnnouncement = false;
                    this.notifyList.Dequeue();
                }
            }
        }
    }

    public override void Draw(GameTime gameTime)
    {
        if (this.showAnnouncement)
        {
            var popupPosition = Vector2.Zero;
            var alpha = 1f;

            // Alpha rises from 0 to 1 over the first 0.3 s, stays at 1 until 5.3 s, then falls
            // back to 0 by 5.6 s.
            if (this.announcementTimer < AnnouncementFadeLength)
            {
                alpha = this.announcementTimer / AnnouncementFadeLength;
            }
            else if (this.announcementTimer > AnnouncementLength + AnnouncementFadeLength)
            {
                alpha = 1 - ((this.announcementTimer - AnnouncementLength - AnnouncementFadeLength) / AnnouncementFadeLength);
            }

            // X slides from 1280 to 900 as alpha grows; e.g. at 0.15 s alpha is 0.5 and SmoothStep
            // gives 1090.
            popupPosition.X = MathHelper.SmoothStep(1280, this.PopupPosition.X, alpha);
            popupPosition.Y = this.PopupPosition.Y;

            var color = Color.White * (float)alpha;
            var textColor = this.PopupTextColor * (float)alpha;

            var progress = this.notifyList.Peek();
            var award = progress.Award;

            var spriteBatch = SelnozoGame.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(this.announcementBackground, popupPosition, color);

            spriteBatch.Draw(progress.IsUnlocked ? award.Texture : award.LockedTexture, popupPosition + this.PopupIconOffset, AwardsComponent.PopupIconScale, color);
            spriteBatch.DrawString(this.announcementFont, award.Name, popupPosition + this.PopupAwardNameOffset, textColor, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            if (progress.IsUnlocked)
            {
                spriteBatch.Draw(this.announcementUnlockedIcon, popupPosition + this.PopupUnlockedIconOffset, color);
            }
            else
            {
                // The bar is cropped from the left; e.g. progress 3 of 10 on a 200 px wide texture
                // draws a 60 px wide source rectangle.
                var progressPercentage = progress.Progress / (float)progress.Award.ProgressNeeded;
                spriteBatch.Draw(this.announcementProgressBackground, popupPosition + this.PopupProgressOffset, color);
                var progressRectangle = new Rectangle(0, 0, (int)(progressPercentage * this.announcementProgress.Width), this.announcementProgress.Height);
                spriteBatch.Draw(this.announcementProgress, popupPosition + this.PopupProgressOffset, progressRectangle, color);
            }

            spriteBatch.End();
        }

        base.Draw(gameTime);
    }

    /// <summary>
    /// Linear search that matches the Award with == and the gamertag by string value. With
    /// makeIfNotFound a fresh entry is added and returned; otherwise null is returned when there is
    /// no match.
    /// </summary>
    public AwardProgress GetAwardProgress(Award award, string gamertag, bool makeIfNotFound)
    {
        AwardProgress currentProgress = null;

        foreach (var progress in this.currentAwards)
        {
            if (progress.Award == award && progress.Gamertag == gamertag)
            {
                currentProgress = progress;
                break;
            }
        }

        if (currentProgress == null && makeIfNotFound)
        {
            currentProgress = new AwardProgress
            {
                Award = award,
                Gamertag = gamertag
            };

            this.currentAwards.Add(currentProgress);
        }

        return currentProgress;
    }

    public Award GetAwardByName(string name)
    {
        foreach (var award in this.Awards)
        {
            if (award.Name == name)
            {
                return award;
            }
        }

        return null;
    }

    public bool IsAwardUnlocked(Award award, string gamertag)
    {
        var progress = this.GetAwardProgress(award, gamertag, false);

        return progress != null && progress.IsUnlocked;
    }

    public void UnlockAward(Award award, string gamertag)
    {
        // Awards not registered in Awards are ignored here, as they are in AddAwardProgress.
        if (this.Awards.Contains(award))
        {
            var progress = this.GetAwardProgress(award, gamertag, true);

            // An already unlocked award raises no event and queues no popup.
            if (!progress.IsUnlocked)
            {
                progress.Progress = award.ProgressNeeded;
                // The live entry itself is queued, so the popup reflects its current state.
                this.notifyList.Enqueue(progress);

                if (this.AwardUnlocked != null)
                {
                    this.AwardUnlocked(this, new AwardUnlockedEventArgs(award, gamertag));
                }
            }
        }
    }

    public void AddAwardProgress(Award award, string gamertag, int progress)
    {
        if (this.Awards.Contains(award))
        {
            var awardProgress = this.GetAwardProgress(award, gamertag, true);

            if (!awardProgress.IsUnlocked)
            {
                // Progress is counted in ProgressIncrement steps, and a popup is queued only when
                // a step boundary is crossed. With integer values, an increment of 5 and progress
                // of 3 plus 4 gives step 0 before and step 1 after.
                var prevProgress = awardProgress.Progress / award.ProgressIncrement;

                awardProgress.Progress += progress;

                var currProgress = awardProgress.Progress / award.ProgressIncrement;

                if (awardProgress.IsUnlocked)
                {
                    this.notifyList.Enqueue(awardProgress);

                    if (this.AwardUnlocked != null)
                    {
                        this.AwardUnlocked(this, new AwardUnlockedEventArgs(award, gamertag));
                    }
                }
                else if (prevProgress < currProgress)
                {
                    // Queues a snapshot at the step boundary rather than the live entry: in the
                    // example above the popup shows 5 rather than 7, and later progress does not
                    // change it.
                    this.notifyList.Enqueue(new AwardProgress { Award = award, Gamertag = gamertag, Progress =  currProgress * award.ProgressIncrement});
                }
            }
        }
    }

    public void SaveAwardProgress(StorageContainer storageContainer)
    {
        // Any exception while writing is caught and ignored, so a failed save reports nothing to
        // the caller.
        try
        {
            using (var stream = storageContainer.CreateFile("awards.dat"))
            {
                var serializer = new XmlSerializer(typeof(List<AwardProgress>));
                serializer.Serialize(stream, this.currentAwards);
            }
        }
        catch (Exception)
        {
        }
    }

    public void LoadAwardProgress(StorageContainer storageContainer)
    {
        var newProgress = new List<AwardProgress>();
            
        try
        {
            using (var stream = storageContainer.OpenFile("awards.dat", FileMode.Open))
            {
                var serializer = new XmlSerializer(typeof(List<AwardProgress>));
                newProgress = (List<AwardProgress>)serializer.Deserialize(stream);
            }
        }
        catch (Exception)
        {
            // On any failure the current progress is kept unchanged, because the list is cleared
            // only after a successful read.
            return;
        }

        this.currentAwards.Clear();

        foreach (var progress in newProgress)
        {
            // Deserialized entries hold their own Award objects, so each is swapped for the
            // instance in Awards with the same name. Entries that name unknown awards are dropped.
            var award = this.GetAwardByName(progress.Award.Name);
            if (award != null)
            {
                this.currentAwards.Add(new AwardProgress
                {
                    Award = award,
                    Gamertag = progress.Gamertag,
                    Progress = progress.Progress
                });
            }
        }
    }
}
